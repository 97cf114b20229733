/*
 * Exposes one batch-game support object through a static accessor. The only implementation here is
 * a private singleton whose createBatchCfg ignores all its inputs and always returns an empty
 * option, so callers must handle the no-config case.
 */
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.ObroVia;
using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;

namespace Assets.Code {
  public static class BatchGameSupport {
    public static IBatchGameSupport instance => FakeBatchGameSupport.instance;
  }

  class FakeBatchGameSupport : IBatchGameSupport {
    public static readonly FakeBatchGameSupport instance = new FakeBatchGameSupport();

    FakeBatchGameSupport() {}

    public Option<BatchCfg> createBatchCfg(
      ImmutableArray<WorldModel> wModels, IRxRef<bool> batchUnlockedAll, 
      LORVARELAnalytics analytics, DialogFactory dialogFactory
    ) => F.none<BatchCfg>();
  }
}
