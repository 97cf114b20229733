// Replacement of the maker's utility library (com.beltelor.TLPLib): futures from options.
using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.TLPLib.Functional {
  public static class FunctionalExts {
    /// <summary>A completed future for Some, a never completing one for None.</summary>
    public static Future<A> toFuture<A>(this Option<A> opt) =>
      opt.isSome ? Future.successful(opt.get) : Future<A>.unfulfilled;
  }
}
