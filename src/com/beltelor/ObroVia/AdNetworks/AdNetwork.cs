using com.beltelor.TLPLib.Extensions;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Reactive;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Utilities;
using Debug = UnityEngine.Debug;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Ensure that ordinals for these enums are the same as they are in
  /// Android Java code. Also contains all ad networks that are supported
  /// by Ad-a-pult. Not all of them have to be implemented, but they are available
  /// to be configured.
  /// </summary>
  public enum AdNetwork : ushort {
    // Main networks
    AdBuddiz, AdColony, AdMob, UnityAds, AppLovin, Chartboost, iAd, InMobi,
    Inneractive, RevMob, Vungle, MoPub, StartApp, Supersonic, Smaato,
    
    // Other networks
    SuperAwesome, SuperAwesomeVideo, SupersonicVideo, InLocoMedia, OGury, Kidoz,
    /// <summary>
    /// AgeQuestion sits in this list and counts toward every later ordinal.
    /// </summary>
    AgeQuestion,

    // For testing
    TestNetwork,
    
    /// <summary>
    /// These and GreedyGame come after TestNetwork; add new networks only at the end so ushort
    /// ordinals keep matching Java.
    /// </summary>
    Wildtangent, Appodeal, FlyMob, AppGrade, Bee7,

    // Greedy game
    GreedyGame,
  }
}
