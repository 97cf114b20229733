using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Shortcuts for trying the game in the editor (keys that restart or finish a race, shorter
  /// waits, ads that count as watched); never on in a player build.
  /// </summary>
  public static class TestingShortcuts {
    public static bool enabled { get; private set; }

    public static void init() => enabled = Application.isEditor;
  }
}
