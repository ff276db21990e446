using System;
using System.Collections.Generic;
using System.Reflection;

namespace iText.License.Util {
    public static class Extensions {
        /// <summary>
        /// The value for key, or the default (null) when the key is missing.
        /// </summary>
        public static V Get<K, V>(this IDictionary<K, V> map, K key) {
            V value;
            return map.TryGetValue(key, out value) ? value : default(V);
        }

        /// <summary>
        /// Adds the value or overwrites the one stored for key.
        /// </summary>
        public static void Put<K, V>(this IDictionary<K, V> map, K key, V value) {
            map[key] = value;
        }

        public static T[] ToArray<T>(this ICollection<T> collection, T[] a) {
            T[] array = collection.Count <= a.Length ? a : new T[collection.Count];
            collection.CopyTo(array, 0);
            return array;
        }

        /// <summary>
        /// The characters from begin up to, not including, endExclusive.
        /// </summary>
        public static String JSubstring(this String text, int begin, int endExclusive) {
            return text.Substring(begin, endExclusive - begin);
        }

        public static Assembly GetAssembly(this Type type) {
            return type.Assembly;
        }
    }
}
