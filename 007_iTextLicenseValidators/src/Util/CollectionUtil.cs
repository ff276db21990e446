using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace iText.License.Util {
    /// <summary>
    /// ReadOnlyDictionary wraps the map rather than copying it. UnmodifiableMap therefore shows
    /// later changes to the given map but rejects writes through itself. EmptyMap builds a new
    /// read-only empty map on each call.
    /// </summary>
    public static class CollectionUtil {
        public static IDictionary<K, V> EmptyMap<K, V>() {
            return new ReadOnlyDictionary<K, V>(new Dictionary<K, V>());
        }

        public static IDictionary<K, V> UnmodifiableMap<K, V>(IDictionary<K, V> map) {
            return new ReadOnlyDictionary<K, V>(map);
        }

        public static IList<T> AsList<T>(params T[] items) {
            return new List<T>(items);
        }
    }
}
