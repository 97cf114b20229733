using System;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  public static class AdNetworkNames {
    /// <summary>
    /// The lambda reads map only when parsing, so declaring map after this field is fine.
    /// </summary>
    public static readonly Config.Parser<AdNetwork> cfgParser =
      Config.stringParser.flatMap((path, s) => map.get(s));
  
    /// <summary>
    /// These strings appear in configuration, so renaming one breaks existing settings. Each name
    /// must be unique for the reverse lookup.
    /// </summary>
    public static readonly BiMap<AdNetwork, String> map = 
      new BiMap<AdNetwork, string> {
        {AdNetwork.adbuddiz, "adbuddiz"},
        {AdNetwork.adcolony, "adcolony"},
        {AdNetwork.admob, "admob"},
        {AdNetwork.appodeal, "appodeal"},
        {AdNetwork.appgrade, "appgrade"},
        {AdNetwork.unityads, "unityads"},
        {AdNetwork.applovin, "applovin"},
        {AdNetwork.chartboost, "chartboost"},
        {AdNetwork.iad, "iad"},
        {AdNetwork.inmobi, "inmobi"},
        {AdNetwork.inneractive, "inneractive"},
        {AdNetwork.revmob, "revmob"},
        {AdNetwork.vungle, "vungle"},
        {AdNetwork.mopub, "mopub"},
        {AdNetwork.startapp, "startapp"},
        {AdNetwork.supersonic, "supersonic"},
        {AdNetwork.smaato, "smaato"},
        {AdNetwork.ogury, "ogury"},
        {AdNetwork.superawesome, "superawesome"},
        {AdNetwork.superawesomeVideo, "superawesome-video"},
        {AdNetwork.supersonicVideo, "supersonic-video"},
        {AdNetwork.inlocomedia, "inlocomedia"},
        {AdNetwork.kidoz, "kidoz"},
        {AdNetwork.ageQuestions, "age-question"},
        {AdNetwork.testNetwork, "test-network"},
        {AdNetwork.wildtangent, "wildtangent"},
        {AdNetwork.flymob, "flymob"},
        {AdNetwork.bee7, "bee7"},
        {AdNetwork.greedygame, "greedygame"},
      };

    public static string name(this AdNetwork network) { return map[network]; }
  }
  
  public static class AdTypeExts {
    /// <summary>
    /// The cast keeps only the low eight bits, so AdType values must stay within 0..255 to read
    /// back unchanged.
    /// </summary>
    public static byte[] toBytes(this AdType type) { return new[] { (byte) type }; }

    public static Try<AdType> parseAdType(this byte[] bytes, int startIndex = 0) {
      // Failure is reported only when reading the byte throws, such as a null array or a
      // startIndex outside it. A single byte is written per type, so startIndex 0 reads what
      // toBytes produced.
      try { return F.scs((AdType)bytes[startIndex]); } 
      catch (Exception e) { return F.err<AdType>(e); }
    }
  }
}
