/*
 * Gives every top-bar ad one shared texture future, created with its promise in the static
 * constructor; other code completes it through fetched.
 */
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;

namespace Code.Ads.GreedyGame {

public class GreedyGameUITopBar : GreedyGameUIAd {
    public static readonly Promise<Texture2D> fetched;
    private static readonly Future<Texture2D> _textureFuture;
    public override Future<Texture2D> textureReplacement => _textureFuture;

    static GreedyGameUITopBar() {
        _textureFuture = Future<Texture2D>.async(out fetched);
    }
}
}
