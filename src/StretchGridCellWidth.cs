/*
 * Once, at the end of the first frame, sets the grid's cell width to the rect's current width and
 * keeps the cell height; later resizes are not followed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class StretchGridCellWidth : MonoBehaviour
{
    public GridLayoutGroup Grid;
    public RectTransform rectTransform;

    void Start()
    {
        StartCoroutine(UpdateCellSize());
    }

    IEnumerator UpdateCellSize()
    {
        yield return new WaitForEndOfFrame();
        Grid.cellSize = new Vector2(rectTransform.rect.width, Grid.cellSize.y);
    }
}
