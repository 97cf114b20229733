/*
 * Gives each ad network a fixed lowercase name for configuration, and turns ad types into a single
 * byte and back. A two-way map holds the names: one direction names a network, and the other lets
 * the config parser turn a configured string into a network. The byte helpers form a pair, because
 * parseAdType reads the byte that toBytes writes.
 */
using System;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  public static class AdNetworkNames {
    /// <summary>
    /// The lambda reads map only when a string is parsed, so it works even though map is assigned
    /// after this field.
    /// </summary>
    public static readonly Config.Parser<AdNetwork> cfgParser =
      Config.stringParser.flatMap((path, s) => map.get(s));
  
    public static readonly BiMap<AdNetwork, String> map = 
      new BiMap<AdNetwork, string> {
        {AdNetwork.AdBuddiz, "adbuddiz"},
        {AdNetwork.AdColony, "adcolony"},
        {AdNetwork.AdMob, "admob"},
        {AdNetwork.Appodeal, "appodeal"},
        {AdNetwork.AppGrade, "appgrade"},
        {AdNetwork.UnityAds, "unityads"},
        {AdNetwork.AppLovin, "applovin"},
        {AdNetwork.Chartboost, "chartboost"},
        {AdNetwork.iAd, "iad"},
        {AdNetwork.InMobi, "inmobi"},
        {AdNetwork.Inneractive, "inneractive"},
        {AdNetwork.RevMob, "revmob"},
        {AdNetwork.Vungle, "vungle"},
        {AdNetwork.MoPub, "mopub"},
        {AdNetwork.StartApp, "startapp"},
        {AdNetwork.Supersonic, "supersonic"},
        {AdNetwork.Smaato, "smaato"},
        {AdNetwork.OGury, "ogury"},
        {AdNetwork.SuperAwesome, "superawesome"},
        {AdNetwork.SuperAwesomeVideo, "superawesome-video"},
        {AdNetwork.SupersonicVideo, "supersonic-video"},
        {AdNetwork.InLocoMedia, "inlocomedia"},
        {AdNetwork.Kidoz, "kidoz"},
        {AdNetwork.AgeQuestion, "age-question"},
        {AdNetwork.TestNetwork, "test-network"},
        {AdNetwork.Wildtangent, "wildtangent"},
        {AdNetwork.FlyMob, "flymob"},
        {AdNetwork.Bee7, "bee7"},
        {AdNetwork.GreedyGame, "greedygame"},
      };

    public static string name(this AdNetwork network) { return map[network]; }
  }
  
  public static class AdTypeExts {
    /// <summary>
    /// Stores the enum's numeric value cast to one byte.
    /// </summary>
    public static byte[] toBytes(this AdType type) { return new[] { (byte) type }; }

    public static Try<AdType> parseAdType(this byte[] bytes, int startIndex = 0) {
      // The cast does not check that the byte names a defined AdType, so only a bad index or null
      // array fails the Try.
      try { return F.scs((AdType)bytes[startIndex]); } 
      catch (Exception e) { return F.err<AdType>(e); }
    }
  }
}
