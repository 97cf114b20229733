// Replacement of the maker's utility library (com.beltelor.TLPLib): an optional value.
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.beltelor.TLPLib.Functional {
  public struct Option<A> : IEnumerable<A>, IEquatable<Option<A>> {
    public static Option<A> None => new Option<A>();

    readonly A value;
    public readonly bool isSome;

    public Option(A value) {
      this.value = value;
      isSome = true;
    }

    public bool isDefined => isSome;
    public bool isEmpty => !isSome;
    public Option<A> none => None;

    public A get => isSome ? value : throw new InvalidOperationException("Option#get on None");

    public A getOrElse(A orElse) => isSome ? value : orElse;
    public A getOrElse(Fn<A> orElse) => isSome ? value : orElse();
    public Option<A> orElse(Fn<Option<A>> other) => isSome ? this : other();

    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    public Option<A> filter(Fn<A, bool> predicate) => isSome && predicate(value) ? this : None;
    /// <summary>Runs the action on the value, if there is one; the option itself comes back.</summary>
    public Option<A> tap(Act<A> action) {
      if (isSome) action(value);
      return this;
    }
    public bool exists(Fn<A, bool> predicate) => isSome && predicate(value);

    public B fold<B>(B fail, Fn<A, B> succ) => isSome ? succ(value) : fail;
    public B fold<B>(Fn<B> fail, Fn<A, B> succ) => isSome ? succ(value) : fail();
    public B fold<B>(B fail, B succ) => isSome ? succ : fail;

    public void voidFold(Action fail, Act<A> succ) {
      if (isSome) succ(value); else fail();
    }

    public void each(Act<A> f) { if (isSome) f(value); }

    public static Option<A> operator |(Option<A> a, Option<A> b) => a.isSome ? a : b;
    public static bool operator true(Option<A> opt) => opt.isSome;
    public static bool operator false(Option<A> opt) => !opt.isSome;

    public static bool operator ==(Option<A> a, Option<A> b) => a.Equals(b);
    public static bool operator !=(Option<A> a, Option<A> b) => !a.Equals(b);

    public bool Equals(Option<A> other) =>
      isSome == other.isSome && (!isSome || EqualityComparer<A>.Default.Equals(value, other.value));
    public override bool Equals(object obj) => obj is Option<A> o && Equals(o);
    public override int GetHashCode() => isSome ? EqualityComparer<A>.Default.GetHashCode(value) : 0;

    public IEnumerator<A> GetEnumerator() {
      if (isSome) yield return value;
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => isSome ? $"Some({value})" : "None";
  }
}
