using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes a horizontal grid to the width of its active cells, so a scroll view can move any cell to
/// its middle.
/// </summary>
[RequireComponent(typeof(GridLayoutGroup))]
public class GridAutoWidth : MonoBehaviour
{
    private GridLayoutGroup layout;

    private GridLayoutGroup Layout
    {
        get
        {
            if (layout == null)
            {
                layout = GetComponent<GridLayoutGroup>();
            }
            return layout;
        }
    }

    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    /// <summary>
    /// Distance between the left edges of two neighbouring cells.
    /// </summary>
    public float gridSpacing
    {
        get { return Layout.cellSize.x + Layout.spacing.x; }
    }

    /// <summary>
    /// Width of the area the grid scrolls in (its parent).
    /// </summary>
    public float rectWidth
    {
        get
        {
            var parent = rectTransform.parent as RectTransform;
            return parent != null ? parent.rect.width : rectTransform.rect.width;
        }
    }

    public void UpdateWidth()
    {
        var count = 0;
        for (var i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }

        var width = Layout.padding.horizontal + count * Layout.cellSize.x + Mathf.Max(0, count - 1) * Layout.spacing.x;
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }
}
