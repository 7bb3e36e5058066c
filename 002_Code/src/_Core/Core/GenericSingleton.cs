/*
 * Lazily creates one shared T per type argument, locking on typeof(T) so concurrent first calls
 * construct only one instance.
 */
namespace _Core
{
    class GenericSingleton<T> where T : class, new()
    {
        private static T instance;

        public static T GetInstance()
        {
            lock (typeof(T))
            {
                if (GenericSingleton<T>.instance == null)
                {
                    GenericSingleton<T>.instance = new T();
                }

                return GenericSingleton<T>.instance;
            }
        }
    }
}
