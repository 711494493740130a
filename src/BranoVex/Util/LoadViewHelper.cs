using System;
using System.Linq;
using UnityEngine;

namespace BranoVex.Util
{
    public static class LoadViewHelper
    {
        public const string DEFAULT_PARENT_VIEW_TAG = "DefaultInterface";

        public static GameObject GetDefaultParentViewGameObject()
        {
            return GameObject.FindWithTag(DEFAULT_PARENT_VIEW_TAG);
        }

        /// <summary>
        /// Instantiates the view's prefab (Resources, named after the view's component class) under
        /// the object tagged parentViewTag and returns its V. V may be the view's interface; the
        /// component class is then the one that implements it.
        /// </summary>
        public static T LoadPrefab<T>(string parentViewTag)
        {
            var viewType = ViewComponentType(typeof(T));
            var prefab = Resources.Load<GameObject>(viewType.Name);
            var parent = GameObject.FindWithTag(string.IsNullOrEmpty(parentViewTag) ? DEFAULT_PARENT_VIEW_TAG : parentViewTag);
            var view = UnityEngine.Object.Instantiate(prefab, parent == null ? null : parent.transform, false);
            return view.GetComponent<T>();
        }

        private static Type ViewComponentType(Type viewType)
        {
            if (typeof(Component).IsAssignableFrom(viewType) && !viewType.IsAbstract)
            {
                return viewType;
            }
            var candidates = viewType.Assembly.GetTypes()
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && viewType.IsAssignableFrom(t))
                .ToList();
            var byName = candidates.FirstOrDefault(t => "I" + t.Name == viewType.Name);
            return byName ?? candidates.First();
        }
    }
}
