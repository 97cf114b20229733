/*
 * Holds two ad-enabling conditions, Never and IfNotPurchased, as data-free classes that implement
 * the same interface, so a setting is chosen by which class is instantiated; ToString returns the
 * class name.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.FilterConfiguration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using CWhen = com.beltelor.ObroVia.CountFilters.CountWhen;
using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.ObroVia.Configuration {
  public static class AdsEnabledWhen {
    #region Boring shit

    /// <summary>
    /// Has only an empty public constructor, so every instance is alike.
    /// </summary>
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
