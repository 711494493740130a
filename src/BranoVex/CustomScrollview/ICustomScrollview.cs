using UnityEngine;
using UnityEngine.EventSystems;

namespace BranoVex.CustomScrollview
{
    /// <summary>
    /// Generic scrollview handler to work with <see cref="ICustomScrollviewItem"/>
    /// </summary>
    public interface ICustomScrollview : IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// idx is an item position in the scroll view.
        /// </summary>
        void SelectItem(int idx);

        void SelectNextItem();

        void SelectPrevItem();

        /// <summary>
        /// Enables or disables the scroll view as a whole.
        /// </summary>
        void SetActive(bool flag);
    }
}
