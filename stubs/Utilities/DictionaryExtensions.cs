// Stand-in for the maker's Utilities library (not served by any registry): the dictionary helpers
// that LocalStorage calls, and no others.
using System.Collections.Generic;

namespace Utilities.ExtensionHelpers
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value under key as T; null where the key is absent or holds another type.
        /// </summary>
        public static T ValueFor<T>(this IDictionary<string, object> dictionary, string key) where T : class
        {
            T value;
            dictionary.ValueFor(key, out value);
            return value;
        }

        /// <summary>
        /// Whether the key was found; value is the stored value as T, or null.
        /// </summary>
        public static bool ValueFor<T>(this IDictionary<string, object> dictionary, string key, out T value) where T : class
        {
            object stored;
            bool found = dictionary.TryGetValue(key, out stored);
            value = stored as T;
            return found;
        }

        /// <summary>
        /// The value under key as T; null where the key is absent or holds another type.
        /// </summary>
        public static T? Value<T>(this IDictionary<string, object> dictionary, string key) where T : struct
        {
            object stored;
            return dictionary.TryGetValue(key, out stored) ? stored as T? : null;
        }

        /// <summary>
        /// Adds the value, or replaces the one under the same key.
        /// </summary>
        public static void SetValue(this IDictionary<string, object> dictionary, string key, object value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// True only where a key was removed.
        /// </summary>
        public static bool RemoveValue(this IDictionary<string, object> dictionary, string key)
        {
            return dictionary.Remove(key);
        }
    }
}
