/*
 * Converts an analytics event into a sequence of Google Analytics timings.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  public interface IConvertableToGATimings : IConvertableToGA {
    IEnumerable<GATiming> toGA();
  }
}
