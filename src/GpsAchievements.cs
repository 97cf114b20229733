/*
 * Bridges a Google Play Games client to leaderboards and achievements, indexed by world number.
 * Three futures report connection, sign-in and sign-in failure; each completes once, on the main
 * thread, when the matching client callback fires, and on non-Android platforms they never
 * complete. The constructor connects automatically unless a stored player preference says the
 * player declined. Every API call goes through wrap, which treats a "not signed in" error as a
 * decline, disconnects, and for user-started screens reconnects and retries once.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using com.beltelor.u3d_gps_bridge;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using F = com.beltelor.TLPLib.Functional.F;

public class GpsAchievements {
    public readonly Future<Unit> 
        onConnected,
        onSignInFailed,
        onSignIn;
    
    /// <summary>
    /// Indexed by world number minus one, so world 1 uses the first id.
    /// </summary>
    private readonly string[] endlessLeaderboardIds = {
        "LEADERBOARD_ID_1",
        "LEADERBOARD_ID_2",
        "LEADERBOARD_ID_3",
        "LEADERBOARD_ID_4",
        "LEADERBOARD_ID_5",
        "LEADERBOARD_ID_6"
    };

    /// <summary>
    /// Indexed by world number minus two: unlocking world 2 uses the first id, and world 1 has no
    /// unlock achievement.
    /// </summary>
    private readonly string[] worldUnlockAchievementIds = {
        "ACHIEVEMENT_ID_1",
        "ACHIEVEMENT_ID_2",
        "ACHIEVEMENT_ID_3",
        "ACHIEVEMENT_ID_4",
        "ACHIEVEMENT_ID_5"
    };

    /// <summary>
    /// Persisted so an automatic connect is skipped in later sessions; only userActionConnect
    /// clears it.
    /// </summary>
    private readonly PrefVal<bool> playerDeclinedGps = PrefVal.player.boolean("declined_gps", false);

    private readonly Client client = new Client();

    public GpsAchievements() {
        // tryComplete ignores later callbacks, so each future keeps its first result.
        onConnected = Future.async<Unit>(p => {
            if (Application.platform == RuntimePlatform.Android) {
                client.callbacks.OnConnected += () => ASync.OnMainThread(() => {
                    p.tryComplete(F.unit);
                    if (Log.isDebug) Log.rdebug($"{nameof(GpsAchievements)} Gps connected");
                });
            }
        });
        onSignInFailed = Future.async<Unit>(p => {
            if (Application.platform == RuntimePlatform.Android) {
                client.callbacks.OnSignInFailed += () => ASync.OnMainThread(() => {
                    p.tryComplete(F.unit);
                    if (Log.isDebug) Log.rdebug($"{nameof(GpsAchievements)} Gps sign in failed");
                });
            }
        });
        onSignIn = Future.async<Unit>(p => {
            if (Application.platform == RuntimePlatform.Android) {
                client.callbacks.OnSignIn += () => ASync.OnMainThread(() => {
                    p.tryComplete(F.unit);
                    if (Log.isDebug) Log.rdebug($"{nameof(GpsAchievements)} Gps Sign-In");
                });
            }
        });
        // The futures are wired before this check, so they exist even when the client is
        // unsupported.
        if (!client.supported) return;
        if (!playerDeclinedGps.value) userActionConnect();
    }

    private void wrap(System.Action act, bool repeat = false) {
        try {
            act();
        } catch (AndroidJavaException e) {
            // Only this message is handled; any other Java exception is rethrown unchanged.
            if (e.Message.Contains("Not signed in when calling API")) {
                playerDeclinedGps.value = true;
                client.disconnect();
                if (repeat) {
                    client.connect();
                    // The retry runs outside the try, so a second failure propagates to the
                    // caller.
                    act();
                }
            } else {
                throw;
            }
        }
    }

    public void submitScore(uint worldNr, float score) {
        // The indexed lookup is iterated, so a world outside the array, such as 0 which gives -1,
        // submits nothing.
        foreach (var id in endlessLeaderboardIds.get((int)worldNr - 1)) {
            // The score is floored, so 99.9 is submitted as 99.
            if (client.connected) wrap(() => client.submitScore(id, Mathf.FloorToInt(score)));
        }
    }

    public void submitWorldUnlockAchievement(uint worldNr) {
        foreach (var id in worldUnlockAchievementIds.get((int)worldNr - 2)) {
            if (client.connected) wrap(() => client.unlockAchievement(id));
        }
    }

    public void showLeaderboard(uint worldNr, bool isUserAction) {
        // Only an explicit player action reconnects here; automatic calls leave a declined player
        // alone.
        if (isUserAction) userActionConnect();
        foreach (var id in endlessLeaderboardIds.get((int)worldNr - 1)) {
            if (client.connected) wrap(() => client.showLeaderboard(id), repeat: true);
        }
    }

    public void showAchievements() {
        userActionConnect();
        if (client.connected) wrap(() => client.showAchievements(), repeat: true);
    }

    private void userActionConnect() {
        playerDeclinedGps.value = false;
        if (!client.connected) client.connect();
    }
}
