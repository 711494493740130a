using System.Collections.Generic;
using EatMe.Scripts.Util;
using UnityEngine;

namespace EatMe
{
    /// <summary>
    /// A grid of item views T, one per data entry V. Items are made from prefab under grid as the
    /// data grows and are kept for reuse: an update fills the first items and switches the rest
    /// off, so refreshing never destroys views.
    /// </summary>
    public abstract class GridView<T, V> : MonoBehaviour where T : Component
    {
        public GameObject grid;
        public T prefab;

        /// <summary>
        /// Every item made so far, in grid order; the first ones hold the current data.
        /// </summary>
        protected List<T> list = new List<T>();

        /// <summary>
        /// Item views already laid out under the grid are used before any new one is made.
        /// </summary>
        protected virtual void Awake()
        {
            for (var i = 0; i < grid.transform.childCount; i++)
            {
                var item = grid.transform.GetChild(i).GetComponent<T>();
                if (item != null && !list.Contains(item))
                {
                    list.Add(item);
                    RegisterEvents(item);
                }
            }
        }

        protected virtual void UpdateGrid(V[] arr)
        {
            for (var i = 0; i < arr.Length; i++)
            {
                if (i == list.Count)
                {
                    var item = GameObjectUtil.InstantiatePrefabInChildren(grid, prefab);
                    list.Add(item);
                    RegisterEvents(item);
                }
                // Switched on first, so the item can start coroutines while it updates.
                SetItemActive(list[i], true, i);
                UpdateItem(list[i], arr[i]);
            }

            for (var i = arr.Length; i < list.Count; i++)
            {
                SetItemActive(list[i], false, i);
            }

            OnUpdateGridCompleted();
        }

        protected abstract void UpdateItem(T item, V data);

        /// <summary>
        /// Runs once for each item, when it is made.
        /// </summary>
        protected virtual void RegisterEvents(T item)
        {
        }

        /// <summary>
        /// idx is the item's position in the grid.
        /// </summary>
        protected virtual void SetItemActive(T item, bool flag, int idx)
        {
            item.gameObject.SetActive(flag);
        }

        protected virtual void OnUpdateGridCompleted()
        {
        }
    }
}
