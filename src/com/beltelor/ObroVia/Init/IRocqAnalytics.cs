using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.RestClient;
using com.beltelor.LORVARELLib.UI;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using scm = System.Collections.Immutable.ImmutableArray;
using com.beltelor.LORVARELLib.Android;

namespace com.beltelor.ObroVia.Init {
  /// <summary>
  /// A single initialize call with no result, so failures cannot be seen through this interface.
  /// </summary>
  public interface IRocqAnalytics {
    void initialize();
  }
}
