using TypeSafe;

/// <summary>
/// The scenes of the build, generated from its settings as plain constants.
/// </summary>
public static class SRScenes {
  public static readonly Scene Loader = new Scene("Loader", 0);
  public static readonly Scene Empty = new Scene("Empty", 1);
}
