/*
 * Gathers the analytics events for one app launch when the object is constructed, in two lists:
 * Flurry events and BeltarixTD events. On the first session it adds two first-launch events to
 * each list. On every launch it then appends one Launch_User event. Event names carry the user
 * type, "Online" or "Offline", taken from the network state.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code {
  public class AE_DrasatorLaunch : IFlurryEvents, IBeltarixTDEvents {
    public ImmutableList<IFlurryEvent> flurryEvents { get; }
    public ImmutableList<IBeltarixTDEvent> beltarixTdEvents { get; }
    public readonly NetworkReachability network;

    /// <summary>
    /// Prefs are read only here; the lists are not rebuilt later.
    /// </summary>
    public AE_DrasatorLaunch(NetworkReachability network, DrasatorPrefs prefs) {
      this.network = network;
      var userType = network.asUserType();

      flurryEvents = ImmutableList<IFlurryEvent>.Empty;
      beltarixTdEvents = ImmutableList<IBeltarixTDEvent>.Empty;

      if (prefs.isFirstSession) {
        flurryEvents = flurryEvents.Add(
          new FlurryEvent(
            "First_splash_screen_Open",
            AE_DrasatorEvent.minimalFlurryParams_doNotMutate
          )
        );
        flurryEvents = flurryEvents.Add(
          new FlurryEvent(
            "First_Launch_User_" + userType,
            AE_DrasatorEvent.minimalFlurryParams_doNotMutate
          )
        );
        // Date and time come from the stored launch date, while Firstlaunch_User below stamps the
        // current date. Acquisition_Source is the install referrer on Android, and "unknown" on
        // other platforms or when the referrer option is empty.
        beltarixTdEvents = beltarixTdEvents.Add(
          new BeltarixTDEvent(
            "Firstlaunch_Splash_Screen_Open",
            AE_DrasatorEvent.createParams()
              .addDateTime(prefs.launchDate.value)
              .addAnd(
                "Installation_Source", "GooglePlay"
              )
              .addAnd(
                "Acquisition_Source", (
                    Application.platform == RuntimePlatform.Android
                      ? AndroidActivity.installReferrer
                      : F.none<string>()
                  )
                  .getOrElse("unknown")
              )
          )
        );
        beltarixTdEvents = beltarixTdEvents.Add(
          new BeltarixTDEvent(
            "Firstlaunch_User",
            AE_DrasatorEvent.createParams()
              .addCurrentDate()
              .addAnd("User_type", userType)
          )
        );
      }

      // Added after the first-session events, so on a first launch it comes last in flurryEvents.
      flurryEvents = flurryEvents.Add(
        new FlurryEvent(
          "Launch_User_" + userType,
          AE_DrasatorEvent.minimalFlurryParams_doNotMutate
        )
      );
    }
  }
}
