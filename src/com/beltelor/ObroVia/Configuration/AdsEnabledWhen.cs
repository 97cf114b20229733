using System.Collections.Immutable;
using com.beltelor.ObroVia.FilterConfiguration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using CWhen = com.beltelor.ObroVia.CountFilters.CountWhen;
using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Each nested case returns its bare name from ToString, so logs show the case instead of the
  /// full nested type name.
  /// </summary>
  public static class AdsEnabledWhen {
    #region Boring shit

    public class Never : IAdsEnabledWhen {
      public Never() {}

      public override string ToString() { return "Never"; }
    }

    public class IfNotPurchased : IAdsEnabledWhen {
      public override string ToString() { return "IfNotPurchased"; }
    }
    #endregion
  }
}
