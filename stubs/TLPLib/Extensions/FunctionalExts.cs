// Replacement of the maker's utility library (com.beltelor.TLPLib): extensions of the functional
// types and of plain values.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Extensions {
  public static class FunctionalExts {
    public static Option<A> some<A>(this A a) => F.some(a);
    /// <summary>None for null.</summary>
    public static Option<A> opt<A>(this A a) where A : class => F.opt(a);
    /// <summary>Some(a) when the condition holds, else None.</summary>
    public static Option<A> opt<A>(this bool condition, A a) => condition ? F.some(a) : F.none<A>();
    /// <summary>The value made only when the condition holds.</summary>
    public static Option<A> opt<A>(this bool condition, Fn<A> a) => condition ? F.some(a()) : F.none<A>();

    /// <summary>The value, to be cast: value.cast().to&lt;B&gt;() throws if it is no B.</summary>
    public static CastBuilder<A> cast<A>(this A a) => new CastBuilder<A>(a);
    /// <summary>Runs the action on the value and gives the value back.</summary>
    public static A tap<A>(this A a, Act<A> action) {
      action(a);
      return a;
    }

    public static ThisOf<A> thiz<A>(this A a) => new ThisOf<A>(a);

    /// <summary>A future of the option: None never completes.</summary>
    public static Concurrent.Future<A> extract<A>(this Option<Concurrent.Future<A>> opt) =>
      opt.fold(Concurrent.Future<A>.unfulfilled, f => f);

    public static B mapVal<A, B>(this A a, Fn<A, B> f) => f(a);

    public static IEnumerable<A> asEnum<A>(this Option<A> opt) => opt;
    public static Option<A> flatten<A>(this Option<Option<A>> opt) => opt.isSome ? opt.get : F.none<A>();
    public static IEnumerable<A> flatten<A>(this IEnumerable<IEnumerable<A>> enumerable) => enumerable.SelectMany(a => a);
    public static Either<A, C> flatten<A, C>(this Either<A, Either<A, C>> either) => either.flatMapRight(e => e);
  }

  public struct CastBuilder<A> {
    readonly A value;
    public CastBuilder(A value) { this.value = value; }
    public B to<B>() => (B) (object) value;
  }
}
