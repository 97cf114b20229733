using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Reuses instances: borrow takes a released one (or creates one) and wakes it up; release puts
  /// it to sleep and parks it under the pool's object.
  /// </summary>
  public class GameObjectPool<A> where A : Object {
    readonly Fn<A> create;
    readonly Act<A> wakeUp, sleep;
    readonly Stack<A> released = new Stack<A>();
    readonly Transform holder;

    public GameObjectPool(string name, Fn<A> create, Act<A> wakeUp, Act<A> sleep, bool dontDestroy) {
      this.create = create;
      this.wakeUp = wakeUp;
      this.sleep = sleep;
      var holderGo = new GameObject(name);
      if (dontDestroy) Object.DontDestroyOnLoad(holderGo);
      holder = holderGo.transform;
    }

    /// <summary>Instances of the prefab, active while borrowed.</summary>
    public GameObjectPool(string name, A prefab) : this(
      name, () => Object.Instantiate(prefab), a => gameObject(a).SetActive(true), a => gameObject(a).SetActive(false), false
    ) {}

    static GameObject gameObject(A a) => a as GameObject ?? (a as Component).gameObject;

    public A borrow() {
      var a = released.Count > 0 ? released.Pop() : create();
      wakeUp(a);
      return a;
    }

    public void release(A a) {
      sleep(a);
      gameObject(a).transform.SetParent(holder, false);
      released.Push(a);
    }
  }
}
