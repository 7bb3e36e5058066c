using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace _Core
{
    /// <summary>
    /// A keyed container of values, loadable by the content pipeline.
    /// </summary>
    public class GenericContainer<K, V>
    {
        [ContentSerializer]
        protected Dictionary<K, V> dictionary = new Dictionary<K, V>();

        public GenericContainer()
        {
        }

        protected GenericContainer(GenericContainer<K, V> rhs)
        {
            dictionary = new Dictionary<K, V>(rhs.dictionary);
        }

        public virtual bool ContainsKey(K key)
        {
            return dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Returns the value of a given key, or default(V) if it is absent.
        /// </summary>
        public V Get(K key)
        {
            V value;
            dictionary.TryGetValue(key, out value);
            return value;
        }

        public V Set(K key, V value)
        {
            dictionary[key] = value;
            return value;
        }

        public void Remove(K key)
        {
            dictionary.Remove(key);
        }

        public void Clear()
        {
            dictionary.Clear();
        }

        public Dictionary<K, V>.Enumerator GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }
    }
}
