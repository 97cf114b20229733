// Stand-in for the Unity engine (UnityEngine): the log, written to the console. This is a release
// build (isDebugBuild is false); lines for the scene view are not drawn.
using System;

namespace UnityEngine {
  public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
    public static void LogError(object message) => Console.Error.WriteLine($"Error: {message}");

    public static bool isDebugBuild => false;

    public static void DrawLine(Vector3 start, Vector3 end) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
  }
}
