/*
 * Gives a class one lazily created instance: the first read of Instance builds it with the
 * parameterless constructor, then calls OnInitialized once.
 */
namespace BranoVex.Util
{
    public class Singleton<T> where T : Singleton<T>, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                    // The field is already assigned at this point, so this Instance read returns
                    // it without creating another, and OnInitialized runs on the finished object.
                    Instance.OnInitialized();
                }
                return instance;
            }
        }

        protected virtual void OnInitialized()
        {
        }
    }
}
