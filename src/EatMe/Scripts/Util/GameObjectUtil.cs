using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EatMe.Scripts.Util
{
    public static class GameObjectUtil
    {
        /// <summary>
        /// Instantiates prefab as the last child of parent, keeping the prefab's local position,
        /// rotation and scale.
        /// </summary>
        public static GameObject InstantiatePrefabInChildren(this GameObject parent, GameObject prefab)
        {
            return Object.Instantiate(prefab, parent.transform, false);
        }

        public static T InstantiatePrefabInChildren<T>(this GameObject parent, T prefab) where T : Component
        {
            return Object.Instantiate(prefab, parent.transform, false);
        }

        /// <summary>
        /// Creates an empty panel named after T that fills parent, with a T on it.
        /// </summary>
        public static T CreateComponentPanelInChildren<T>(this GameObject parent) where T : Component
        {
            var panel = new GameObject(typeof(T).Name, typeof(RectTransform));
            var rectTransform = (RectTransform)panel.transform;
            if (parent != null)
            {
                rectTransform.SetParent(parent.transform, false);
            }
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;
            return panel.AddComponent<T>();
        }

        /// <summary>
        /// Creates a child object named after T under parent, with a T on it.
        /// </summary>
        public static T AddChild<T>(this GameObject parent) where T : Component
        {
            var child = new GameObject(typeof(T).Name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        /// <summary>
        /// Coroutine running operation on each item of source, at most maxPerBatch items a frame.
        /// An item that throws is logged under objName and the rest still run.
        /// </summary>
        public static IEnumerator ExecuteInBatches<T>(List<T> source, Action<T> operation, int maxPerBatch, string objName)
        {
            var doneInBatch = 0;
            for (var i = 0; i < source.Count; i++)
            {
                try
                {
                    operation(source[i]);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("ExecuteInBatches({0}) item {1} failed: {2}", objName, i, e);
                }

                doneInBatch++;
                if (doneInBatch >= maxPerBatch && i < source.Count - 1)
                {
                    doneInBatch = 0;
                    yield return null;
                }
            }
        }
    }
}
