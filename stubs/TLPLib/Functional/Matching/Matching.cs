// Replacement of the maker's utility library (com.beltelor.TLPLib): matching a value on its
// runtime type, e.g. a.match().returning<R>().@when<B>(b => ...).@when<C>(c => ...).get().
using System;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Functional.Matching {
  public struct Matcher<A> where A : class {
    readonly A value;
    public Matcher(A value) { this.value = value; }

    public ReturningMatcher<A, R> returning<R>() => new ReturningMatcher<A, R>(value, F.none<R>());
  }

  public struct ReturningMatcher<A, R> where A : class {
    readonly A value;
    readonly Option<R> result;

    public ReturningMatcher(A value, Option<R> result) {
      this.value = value;
      this.result = result;
    }

    /// <summary>The first case whose type fits gives the result.</summary>
    public ReturningMatcher<A, R> @when<B>(Fn<B, R> onMatch) where B : A =>
      result.isEmpty && value is B b ? new ReturningMatcher<A, R>(value, F.some(onMatch(b))) : this;

    /// <summary>Throws when no case fitted.</summary>
    public R get() => result.isSome
      ? result.get
      : throw new ArgumentException($"{value} ({value?.GetType()}) did not match any case");
  }

  public static class MatchingExts {
    public static Matcher<A> match<A>(this A value) where A : class => new Matcher<A>(value);
  }
}
