/*
 * Keeps one child of a horizontal grid centered inside a ScrollRect and tracks which child that
 * is. While the scroll velocity is above 50, Update keeps selectedItemIndex on the child nearest
 * the center. Once the pointer is up and the velocity drops, MoveItemToCenter tweens the grid so
 * that child sits at the midpoint. A selection change raises OnCenterItemUpdatedEvent, and the end
 * of each centering tween raises OnCenterItemMoveTweenCompletedEvent. Pointer down, the arrow keys
 * and Return stop or start moves through the same StopMovement and MoveItemToCenter path.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CenterScrollview : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GridAutoWidth myGrid;
    public ScrollRect scrollRect;

    /// <summary>
    /// The iTween component of the running centering move; StopMovement destroys it, so a new drag
    /// or selection never competes with an old tween.
    /// </summary>
    private iTween moveTween;
    public event Action<int> OnCenterItemUpdatedEvent;
    public event Action OnCenterItemMoveTweenCompletedEvent;

    /// <summary>
    /// Set while a fling is fast. Update snaps once when this is set and the mouse button is up,
    /// and StopMovement clears it so the snap does not repeat.
    /// </summary>
    private bool moving;

    /// <summary>
    /// Both indices stay -1 until the first selection.
    /// </summary>
    private int prevItemIndex = -1;
    private int selectedItemIndex = -1;

    public int CenterItemIndex
    {
        get { return selectedItemIndex; }
    }

    private int maxIndex
    {
        get
        {
            // This is -1 when the grid has no children.
            return  myGrid.transform.childCount - 1;
        }
    }

    public Transform CenterItem
    {
        get
        {
            // Reads a child of myGrid's transform, where the index comes from.
            return this.myGrid.transform.GetChild(CenterItemIndex);
        }
    }

    public void SelectItem(int index)
    {
        MoveItemToCenter(index);
    }

    public void SelectPrevItem()
    {
        // The decrement is written back before clamping, so index 0 becomes -1 and is clamped back
        // to 0, which re-centers the first item.
        this.selectedItemIndex = Math.Max(this.selectedItemIndex -= 1, 0);
        this.MoveItemToCenter(this.selectedItemIndex);
    }

    public void SelectNextItem()
    {
        // With 5 children, index 4 becomes 5 and is clamped back to maxIndex 4.
        this.selectedItemIndex = Math.Min(this.selectedItemIndex += 1, maxIndex);
        this.MoveItemToCenter(this.selectedItemIndex);
    }

    public void UpdateGrid()
    {
        this.myGrid.UpdateWidth();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Kills fling velocity and any centering tween so the drag starts from rest.
        StopMovement();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A slow release snaps at once. A faster fling is left to Update, which snaps after the
        // velocity falls to 50 or less.
        moving = scrollRect.velocity.magnitude > 50.0f;
        if (!moving)
        {
            MoveItemToCenter(this.GetNearestIndexByGridPosition());
        }
    }
    
    protected void StopMovement()
    {
        scrollRect.velocity = Vector2.zero;
        if(moveTween != null)
        {
            DestroyImmediate(moveTween);
        }
        moving = false;
    }

    protected void MoveItemToCenter(int index)
    {
        // Negative indices, such as the -1 returned for an empty grid, are ignored.
        if (index >= 0)
        {
            this.UpdateSelectedIndex(index);

            StopMovement();

            var child = this.myGrid.transform.GetChild(index) as RectTransform;
            // The target local x puts the child's anchored x at half the grid width; e.g.
            // rectWidth 1000 and child x 700 give 500 - 700 = -200.
            var nx = this.myGrid.rectWidth / 2 - child.anchoredPosition.x;
            moveTween = iTween.MoveTo(this.myGrid.gameObject, iTween.Hash(
                    "islocal", true,
                    "x", nx,
                    "time", 0.5f,
                    "oncomplete", new Action(this.OnMoveTweenCompleted))
                );
            Debug.LogFormat("MoveItemToCenter : idx:{0} | {1}/2 - {2} = {3}", index, myGrid.rectWidth, child.anchoredPosition.x, nx);
        }
    }

    protected int GetNearestIndexByGridPosition()
    {
        if (
            myGrid.transform.childCount > 0
            )
        {
            var firstChild = this.myGrid.transform.GetChild(0) as RectTransform;

            // Inverts the centering formula; e.g. rectWidth 1000, grid x -200, first child x 100
            // and gridSpacing 200 give center 700, then (700 - 100) / 200 = 3, which is rounded
            // and clamped to 0..maxIndex.
            var centerXInGrid = this.myGrid.rectWidth / 2 - this.myGrid.rectTransform.anchoredPosition.x;
            var idxFloat = (centerXInGrid - firstChild.anchoredPosition.x) / this.myGrid.gridSpacing;
            var idx = Mathf.RoundToInt(idxFloat);
            return Mathf.Clamp(idx, 0, maxIndex);
        }
        else
        {
            Debug.LogWarning ("GetNearestIndexByGridPosition : Grid doesn't have any child. return -1");
            return -1;
        }
    }

    protected void UpdateSelectedIndex(int index)
    {
        if (index >= 0)
        {
            // The event fires only on a change, so calling this every frame during a fling raises
            // it only when the nearest child changes.
            this.prevItemIndex = this.selectedItemIndex;
            this.selectedItemIndex = index;
            if (this.prevItemIndex != this.selectedItemIndex)
            {
                if (this.OnCenterItemUpdatedEvent != null)
                {
                    this.OnCenterItemUpdatedEvent(index);
                }
            }
        }
    }

    protected void OnMoveTweenCompleted()
    {
        if (this.OnCenterItemMoveTweenCompletedEvent != null)
        {
            this.OnCenterItemMoveTweenCompletedEvent();
        }
    }

    void Update()
    {
        // MoveItemToCenter calls StopMovement, which clears moving, so each fling snaps only once.
        if (scrollRect.velocity.magnitude > 50.0f)
        {
            moving = true;
            this.UpdateSelectedIndex(this.GetNearestIndexByGridPosition());
        }
        else if (!Input.GetMouseButton(0))
        {
            if (moving)
            {
                MoveItemToCenter(this.GetNearestIndexByGridPosition());
            }
        }
        
        // Left acts on key down but Right acts on key up; Return centers a random child.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            this.SelectPrevItem();
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            this.SelectNextItem();
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            this.selectedItemIndex = UnityEngine.Random.Range(0, this.maxIndex);
            this.MoveItemToCenter(this.selectedItemIndex);
        }
    }
}
