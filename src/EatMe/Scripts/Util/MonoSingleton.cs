using UnityEngine;

namespace EatMe.Scripts.Util
{
    /// <summary>
    /// A MonoBehaviour with one instance. Instance is the scene's object of type T (a derived one
    /// too, so an abstract T finds its concrete object); when there is none and T can be made,
    /// touching Instance creates it on a new GameObject.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null && !typeof(T).IsAbstract)
                    {
                        var gameObject = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(gameObject);
                        instance = gameObject.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = (T)this;
            }
        }

        /// <summary>
        /// Turns the component on, so its Update runs again; a subclass adds what it shows.
        /// </summary>
        public virtual void Enable()
        {
            enabled = true;
        }

        /// <summary>
        /// Turns the component off, so its Update stops; a subclass adds what it hides.
        /// </summary>
        public virtual void Disable()
        {
            enabled = false;
        }
    }
}
