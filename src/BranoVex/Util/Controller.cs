namespace BranoVex.Util
{
    /// <summary>
    /// A plain (non-singleton) controller over one view. Initialize loads the view's prefab under
    /// the object tagged parentViewTag; a controller handed a view it was built with may override
    /// Initialize to skip the load.
    /// </summary>
    public class Controller<V> where V : IView
    {
        protected V View
        {
            get;
            set;
        }

        /// <summary>
        /// Prefab parent's tag; an empty value loads under "DefaultInterface".
        /// </summary>
        virtual protected string parentViewTag
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual void Initialize()
        {
            LoadView();
        }

        virtual protected void LoadView()
        {
            View = LoadViewHelper.LoadPrefab<V>(parentViewTag);
        }
    }
}
