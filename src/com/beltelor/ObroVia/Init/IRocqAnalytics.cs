/*
 * Starts the Rocq analytics integration with one initialize call that returns nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.RestClient;
using com.beltelor.TLPLib.UI;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using scm = System.Collections.Immutable.ImmutableArray;
using com.beltelor.TLPLib.Android;

namespace com.beltelor.ObroVia.Init {
  public interface IRocqAnalytics {
    void initialize();
  }
}
