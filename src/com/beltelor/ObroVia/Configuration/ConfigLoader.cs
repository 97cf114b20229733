/*
 * Defines a config parser: a function from a config to either a read error or a parsed value of
 * type A.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.ObroVia.Configuration {
  public delegate Either<ReadError, A> ConfigParser<A>(com.beltelor.TLPLib.Configuration.IConfig cfg);
}
