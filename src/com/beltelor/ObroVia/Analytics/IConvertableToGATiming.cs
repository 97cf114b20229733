/*
 * Converts an analytics event into a single Google Analytics timing.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Extensions;
using JetBrains.Annotations;
using Array = System.Array;

namespace com.beltelor.ObroVia.Analytics {
  public interface IConvertableToGATiming : IConvertableToGA {
    GATiming toGA();
  }
}
