/*
 * On screens wider than a 1.4 aspect ratio, widens the grid's horizontal spacing so the leftover
 * width is shared between the columns and both sides.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishCardGridDynamicSpacing : MonoBehaviour {
    public GridLayoutGroup Grid;

    public RectTransform rectTransform;

    public float defaultWidthOffset = -25f;

    void Start()
    {   
        float ratio = (float)Screen.width / (float)Screen.height;
        if(ratio > 1.4f)
        {
            var offset = Grid.cellSize + new Vector2(defaultWidthOffset, 0);

            var defaultNumOfRows = Mathf.Floor(GetNumOfRow(rectTransform.rect.width, offset.x));

            var numOfSpacing = defaultNumOfRows - 1 + 2; // 2 more space for first 2 side
            // For example, width 1000, cell 200 and offset -25 give 175 per column and 5 columns.
            // Those columns leave 125 over 6 gaps, which floors to 20, so spacing.x becomes -5.
            var additionalWidth = Mathf.Floor((rectTransform.rect.width - (offset.x * defaultNumOfRows)) / (numOfSpacing));


            var newOffset = new Vector2(defaultWidthOffset + additionalWidth, 0);

            Grid.spacing = newOffset;
        }
    }

    float GetNumOfRow(float totalWidth, float itemWidthWithSpacing)
    {
        return totalWidth / itemWidthWithSpacing;
    }
}
