// Replacement of the maker's utility library (com.beltelor.TLPLib): a one-to-one map that is
// looked up both ways.
using System.Collections;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Collection {
  public class BiMap<A, B> : IEnumerable<KeyValuePair<A, B>> {
    readonly Dictionary<A, B> forward = new Dictionary<A, B>();
    readonly Dictionary<B, A> backward = new Dictionary<B, A>();

    public void Add(A a, B b) {
      forward.Add(a, b);
      backward.Add(b, a);
    }

    public B this[A a] => forward[a];

    /// <summary>Reverse lookup.</summary>
    public Option<A> get(B b) => backward.TryGetValue(b, out var a) ? F.some(a) : F.none<A>();

    public IEnumerator<KeyValuePair<A, B>> GetEnumerator() => forward.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
