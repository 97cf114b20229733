/*
 * Builds a FirebaseEvent from an event's name and parameters through FirebaseEvent.a, giving
 * either a list of error messages or the built event.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public static class IConvertableToFirebaseEventExts {
    public static Either<ImmutableList<string>, FirebaseEvent> toFirebase(
      this IFirebaseEvent evt
    ) {
      return FirebaseEvent.a(evt.eventName, evt.firebaseParams());
    }
  }
}
