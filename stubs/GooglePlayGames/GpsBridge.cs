// Stand-in for the game maker's Google Play Games bridge (com.beltelor.u3d_gps_bridge): a phone that
// never signs in. The bridge is supported; connect answers with callbacks.OnSignInFailed on the next
// frame of the engine's loop and the client stays disconnected; scores, achievements and the
// leaderboard and achievement screens do nothing.
using System;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  public class Client {
    public sealed class Callbacks {
      // Never raised: nothing connects or signs in.
      public event Action OnConnected { add { } remove { } }
      public event Action OnSignIn { add { } remove { } }

      public event Action OnSignInFailed;

      internal void signInFailed() => OnSignInFailed?.Invoke();
    }

    public readonly Callbacks callbacks = new Callbacks();

    public bool supported => true;
    public bool connected => false;

    public void connect() => Frames.onMainThread(callbacks.signInFailed);
    public void disconnect() { }
    public void submitScore(string leaderboardId, int score) { }
    public void unlockAchievement(string achievementId) { }
    public void showLeaderboard(string leaderboardId) { }
    public void showAchievements() { }
  }
}
