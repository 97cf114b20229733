/*
 * A named analytics event whose Firebase parameters are each a string, a long or a double.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public interface IFirebaseEvent : IAnalyticsEvent {
    IDictionary<string, OneOf<string, long, double>> firebaseParams();
  }
}
