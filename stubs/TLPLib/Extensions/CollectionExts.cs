// Replacement of the maker's utility library (com.beltelor.TLPLib): extensions of the .NET
// collections.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Extensions {
  public static class CollectionExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var value) ? F.some(value) : F.none<V>();

    /// <summary>The elements' own strings, e.g. "[a, b]".</summary>
    public static string mkStringEnum<A>(
      this IEnumerable<A> enumerable, string separator = ", ", string start = "[", string end = "]"
    ) => start + string.Join(separator, enumerable.Select(a => a.ToString())) + end;
  }
}
