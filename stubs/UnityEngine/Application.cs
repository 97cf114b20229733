// Stand-in for the Unity engine (UnityEngine): Application, Screen and Input of an Android player
// build on a phone with no network and no one touching it. The platform is Android, not the editor;
// persistentDataPath is a folder on this machine (environment variable UNITY_STANDIN_DATA_DIR, else
// under the system temp folder); Quit ends the frame loop (Frames.quitRequested); OpenURL writes the
// URL to the log, where a phone would open it, and records it. Screen has fixed values. Input has no
// keys, buttons or tilt unless a stand-in-only setter (Input.setKey, setMouseButton, setAcceleration)
// gives them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
  public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

  public enum NetworkReachability { NotReachable = 0 }

  public static class Application {
    public static RuntimePlatform platform => RuntimePlatform.Android;
    public static bool isEditor => false;
    public static bool isPlaying => true;
    public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
    public static int targetFrameRate { get; set; } = -1;

    public static string persistentDataPath {
      get {
        var dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA_DIR");
        if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        Directory.CreateDirectory(dir);
        return dir;
      }
    }

    public static void Quit() => Frames.quitRequested = true;

    public static void OpenURL(string url) {
      Debug.Log($"OpenURL: {url}");
      lastOpenedURL = url;
    }

    // Stand-in only: the URL last given to OpenURL.
    public static string lastOpenedURL { get; private set; }

    internal static void reset() {
      lastOpenedURL = null;
      targetFrameRate = -1;
    }
  }

  public static class Screen {
    public static int width => 1280;
    public static int height => 720;
    public static float dpi => 320f;
  }

  public enum KeyCode {
    Escape = 27, Space = 32, A = 97, F = 102, R = 114,
    UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, JoystickButton0 = 330
  }

  public static class Input {
    // Keys held down, with the frame in which each went down.
    static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
    static readonly HashSet<int> buttons = new HashSet<int>();

    public static bool GetKey(KeyCode key) => held.ContainsKey(key);
    public static bool GetKeyDown(KeyCode key) => held.TryGetValue(key, out var frame) && frame == Time.frameCount;
    public static bool GetMouseButton(int button) => buttons.Contains(button);
    public static Vector3 acceleration { get; private set; }

    // Stand-in only: presses or releases a key. A key pressed between frames is "down" in the next frame.
    public static void setKey(KeyCode key, bool pressed) {
      if (!pressed) held.Remove(key);
      else if (!held.ContainsKey(key)) held[key] = Frames.inFrame ? Time.frameCount : Time.frameCount + 1;
    }

    // Stand-in only: holds or releases a mouse button (0 is the left one, or a touch).
    public static void setMouseButton(int button, bool pressed) {
      if (pressed) buttons.Add(button);
      else buttons.Remove(button);
    }

    // Stand-in only: the tilt of the phone.
    public static void setAcceleration(Vector3 value) => acceleration = value;

    internal static void reset() {
      held.Clear();
      buttons.Clear();
      acceleration = Vector3.zero;
    }
  }
}
