using UnityEngine;

namespace BranoVex.Util
{
    /// <summary>
    /// A popup with a view: the V found under the popup, or else the view's prefab (named after the
    /// view's component class) loaded and put under the popup, so it shows and hides with it.
    /// </summary>
    public class PopupViewController<T, V> : PopupController<T>
        where T : PopupViewController<T, V>
        where V : IView
    {
        protected V View
        {
            get;
            set;
        }

        protected override void Awake()
        {
            base.Awake();

            View = GetComponentInChildren<V>(true);
            if (View == null)
            {
                View = LoadViewHelper.LoadPrefab<V>(LoadViewHelper.DEFAULT_PARENT_VIEW_TAG);
                ((Component)(object)View).transform.SetParent(transform, false);
            }
        }
    }
}
