// Stand-in for the Smooth.Foundations pools (Smooth.Pools): a pool that hands out released values
// again, after resetting them, before it creates new ones.
using System;
using System.Collections.Generic;

namespace Smooth.Pools {
  public class Pool<T> {
    readonly Func<T> create;
    readonly Action<T> reset;
    readonly Stack<T> values = new Stack<T>();

    public Pool(Func<T> create, Action<T> reset) {
      this.create = create;
      this.reset = reset;
    }

    public T Borrow() => values.Count > 0 ? values.Pop() : create();

    public void Release(T value) {
      reset(value);
      values.Push(value);
    }
  }
}
