/*
 * Gives T one shared instance, built on first access to Instance with T's public parameterless
 * constructor.
 */
namespace IxneNo.Core
{
    public abstract class Singleton<T> where T : class, new()
    {
        private static T mInstance;
        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new T();
                }
                return mInstance;
            }
        }
        protected Singleton()
        {
        }
    }
}
