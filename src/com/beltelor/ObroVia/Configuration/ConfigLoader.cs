using System.Collections.Immutable;
using com.beltelor.ObroVia.FilterConfiguration;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Returns a ReadError on the left when parsing fails, otherwise the parsed value.
  /// </summary>
  public delegate Either<ReadError, A> ConfigParser<A>(com.beltelor.LORVARELLib.Configuration.IConfig cfg);
}
