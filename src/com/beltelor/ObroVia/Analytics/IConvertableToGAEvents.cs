/*
 * Converts one analytics event into a sequence of Google Analytics events, which may hold any
 * number of them.
 */
using System;
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using Array = System.Array;

namespace com.beltelor.ObroVia.Analytics {
  public interface IConvertableToGAEvents : IConvertableToGA {
    IEnumerable<GAEvent> toGA();
  }
}
