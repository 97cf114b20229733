using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
  /// <summary>
  /// Tests that run the game on the engine stand-in: a fresh world, empty prefs, and data kept in a
  /// folder of this test run.
  /// </summary>
  public abstract class EngineTest {
    static EngineTest() {
      var dir = Path.Combine(Path.GetTempPath(), $"game-tests-{Environment.ProcessId}");
      Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA_DIR", dir);
    }

    protected EngineTest() {
      Frames.reset();
      PlayerPrefs.DeleteAll();
    }

    protected static void runUntil(Func<bool> done, int maxFrames = 600) =>
      Assert.True(Frames.runUntil(done, maxFrames), "did not happen within the frames given");
  }
}
