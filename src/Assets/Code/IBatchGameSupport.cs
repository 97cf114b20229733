/*
 * Builds an optional batch configuration from the world models, a reactive all-unlocked flag,
 * analytics and a dialog factory; an empty Option means no batch config was made.
 */
using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code {
  public interface IBatchGameSupport {
    Option<BatchCfg> createBatchCfg(
      ImmutableArray<WorldModel> wModels, IRxRef<bool> batchUnlockedAll,
      LORVARELAnalytics analytics, DialogFactory dialogFactory
    );
  }
}
