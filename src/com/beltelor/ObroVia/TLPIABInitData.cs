namespace com.beltelor.ObroVia {
  public static partial class TLPIAB {
    /// <summary>
    /// How to start billing; the implementations are in TLPIAB.cs.
    /// </summary>
    public interface InitData {}

    /// <summary>
    /// Init data of a platform whose store OpenIAB starts.
    /// </summary>
    public interface SupportedPlatformInitData {}
  }
}
