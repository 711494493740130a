/*
 * Extends the lazy singleton so that first access also loads the controller's view. OnInitialized
 * calls LoadView, which stores the result of LoadViewHelper.LoadPrefab in View, using
 * parentViewTag as the name or "DefaultInterface" when that tag is empty.
 */
using UnityEngine;

namespace BranoVex.Util
{
    /// <summary>
    /// 일반 컨트롤러를 싱글톤으로 사용할 수 있게 만들어 줍니다.
    /// 컨트롤러도 싱글톤으로 만들어서 사용하구요.
    /// </summary>
    public class SingletonController<T, V> : Singleton<T>
        where T : SingletonController<T, V>, new()
        where V : IView
    {
        protected override void OnInitialized()
        {
            // The base hook runs first, then the view loads, so View is set before Instance
            // returns for the first time.
            base.OnInitialized();

            LoadView();
        }

        protected V View
        {
            get;
            set;
        }

        /// <summary>
        /// Empty by default. A subclass overrides this to choose which name is passed to
        /// LoadPrefab.
        /// </summary>
        virtual protected string parentViewTag
        {
            get
            {
                return string.Empty;
            }
        }

        virtual protected void LoadView()
        {
            if (string.IsNullOrEmpty(parentViewTag))
            {
                View = LoadViewHelper.LoadPrefab<V>("DefaultInterface");
            }
            else
            {
                View = LoadViewHelper.LoadPrefab<V>(parentViewTag);
            }
        }
    }
}
