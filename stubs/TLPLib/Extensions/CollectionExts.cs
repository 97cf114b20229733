// Replacement of the maker's utility library (com.beltelor.TLPLib): extensions of the .NET
// collections.
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Extensions {
  public static class CollectionExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var value) ? F.some(value) : F.none<V>();

    public static Option<A> get<A>(this IList<A> list, int index) =>
      index >= 0 && index < list.Count ? F.some(list[index]) : F.none<A>();

    public static V getOrUpdate<K, V>(this IDictionary<K, V> dict, K key, Fn<V> create) {
      if (!dict.TryGetValue(key, out var value)) {
        value = create();
        dict[key] = value;
      }
      return value;
    }

    /// <summary>Adds the entry and returns the dictionary, for chaining.</summary>
    public static IDictionary<K, V> addAnd<K, V>(this IDictionary<K, V> dict, K key, V value) {
      dict.Add(key, value);
      return dict;
    }

    /// <summary>Adds the entry only when the value is there.</summary>
    public static IDictionary<K, V> addOptAnd<K, V>(this IDictionary<K, V> dict, K key, Option<V> value) {
      foreach (var v in value) dict.Add(key, v);
      return dict;
    }

    public static Dictionary<K, V> toDict<A, K, V>(this IEnumerable<A> enumerable, Fn<A, K> key, Fn<A, V> value) =>
      enumerable.ToDictionary(a => key(a), a => value(a));

    /// <summary>An element picked with probability proportional to its weight; None when empty.</summary>
    public static Option<A> randomElementByWeight<A>(this IList<A> list, Fn<A, float> weight) {
      var total = list.Sum(a => weight(a));
      var point = UnityEngine.Random.Range(0f, total);
      foreach (var a in list) {
        point -= weight(a);
        if (point <= 0) return F.some(a);
      }
      return list.Count == 0 ? F.none<A>() : F.some(list[list.Count - 1]);
    }

    /// <summary>A random element; None when empty.</summary>
    public static Option<A> random<A>(this IList<A> list) =>
      list.Count == 0 ? F.none<A>() : F.some(list[UnityEngine.Random.Range(0, list.Count)]);

    public static ImmutableArray<B> toImmutable<A, B>(this A[] array, Fn<A, B> f) =>
      array.Select(a => f(a)).ToImmutableArray();

    /// <summary>The elements, then one more.</summary>
    public static IEnumerable<A> Concat<A>(this IEnumerable<A> enumerable, A last) =>
      enumerable.Concat(new[] { last });

    public static A[] concat<A>(this A[] array, params A[][] others) =>
      array.Concat(others.SelectMany(a => a)).ToArray();

    public static bool isEmpty<A>(this ICollection<A> collection) => collection.Count == 0;
    public static bool nonEmpty<A>(this ICollection<A> collection) => collection.Count != 0;

    /// <summary>The first element the function picks a value from; None when it picks none.</summary>
    public static Option<B> collectFirst<A, B>(this IEnumerable<A> enumerable, Fn<A, Option<B>> collect) {
      foreach (var a in enumerable) {
        var b = collect(a);
        if (b.isSome) return b;
      }
      return F.none<B>();
    }

    public static B[] map<A, B>(this A[] array, Fn<A, B> f) => array.Select(a => f(a)).ToArray();

    /// <summary>The first element that matches; None when none does.</summary>
    public static Option<A> find<A>(this IEnumerable<A> enumerable, Fn<A, bool> predicate) {
      foreach (var a in enumerable) if (predicate(a)) return F.some(a);
      return F.none<A>();
    }

    public static string mkString<A>(this IEnumerable<A> enumerable, string separator, string start = "", string end = "") =>
      start + string.Join(separator, enumerable.Select(a => a?.ToString())) + end;

    public static string mkString<A>(this IEnumerable<A> enumerable, char separator) =>
      enumerable.mkString(separator.ToString());

    /// <summary>The elements' own strings, e.g. "[a, b]".</summary>
    public static string mkStringEnum<A>(
      this IEnumerable<A> enumerable, string separator = ", ", string start = "[", string end = "]"
    ) => enumerable.mkString(separator, start, end);

    /// <summary>The collection's type and its elements, one a line unless newlines is false.</summary>
    public static string asString<A>(this IEnumerable<A> enumerable, bool newlines = true, bool fullClasses = false) {
      var type = enumerable.GetType();
      var name = fullClasses ? type.FullName : type.Name;
      return newlines
        ? enumerable.mkString(",\n  ", $"{name}[\n  ", "\n]")
        : enumerable.mkString(", ", $"{name}[", "]");
    }
  }
}
