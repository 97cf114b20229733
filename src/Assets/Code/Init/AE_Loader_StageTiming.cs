/*
 * Describes one finished loader stage as a loader_timing analytics event and renders it for
 * several back ends. The same three values (stage name, stage duration, total duration) feed a
 * Google Analytics event, two Google Analytics timings, Firebase parameters and Flurry parameters,
 * with durations given in milliseconds.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AE_Loader_StageTiming :
   IConvertableToGAEvent, IConvertableToGATimings, IFirebaseEvent, IFlurryEvent 
  {
    public readonly string stageName;
    public readonly Duration elapsedStage;
    public readonly Duration elapsedTotal;

    public string eventName => "loader_timing";

    public AE_Loader_StageTiming(
      string stageName, Duration elapsedStage, Duration elapsedTotal
    ) {
      this.stageName = stageName;
      this.elapsedStage = elapsedStage;
      this.elapsedTotal = elapsedTotal;
    }

    /// <summary>
    /// Both Google Analytics interfaces declare toGA with different return types, so each is
    /// implemented explicitly and callers pick one by casting to the interface.
    /// </summary>
    GAEvent IConvertableToGAEvent.toGA() =>
      new GAEvent(eventName, null, stageName);

    /// <summary>
    /// Yields the total timing first, then the stage timing, both labelled with the stage name, so
    /// each stage produces two timing records.
    /// </summary>
    IEnumerable<GATiming> IConvertableToGATimings.toGA() => new[] {
      new GATiming(eventName, "total", elapsedTotal.millis, stageName),
      new GATiming(eventName, "stage", elapsedStage.millis, stageName),
    };

    /// <summary>
    /// Durations go to Firebase as long milliseconds, and the stage name goes through the string
    /// parameter helper.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> 
    firebaseParams() => 
      FirebaseEvent
      .createEmptyParams()
      .addAnd("stage_name",
        FirebaseEventExts
          .firebaseParam(stageName)
        )
      .addAnd("elapsed_stage",
        FirebaseEvent
          .param((long) elapsedStage.millis)
      )
      .addAnd("elapsed_total",
        FirebaseEvent
          .param((long) elapsedTotal.millis)
      );

    public IDictionary<string, string> 
    flurryParams() => 
      FlurryEvent
      .createEmptyParams()
      .addAnd("stage_name", stageName)
      .addAnd("elapsed_stage", elapsedStage.millis.ToString())
      .addAnd("elapsed_total", elapsedTotal.millis.ToString());
  }
}
