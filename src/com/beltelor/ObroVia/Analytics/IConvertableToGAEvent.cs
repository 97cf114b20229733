/*
 * Converts an analytics event into exactly one Google Analytics event.
 */
using System;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using Array = System.Array;

namespace com.beltelor.ObroVia.Analytics {
  public interface IConvertableToGAEvent : IConvertableToGA {
    GAEvent toGA();
  }
}
