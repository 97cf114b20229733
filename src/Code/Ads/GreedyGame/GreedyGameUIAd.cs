/*
 * Declares a base for UI ads whose subclasses each supply a texture future, and holds a serialized
 * image; Awake has an empty body.
 */
using Assets.Code.Ads.GreedyGame;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Ads.GreedyGame {

public abstract class GreedyGameUIAd : MonoBehaviour, IMB_Awake {
    [SerializeField]
    private Image image;

    public abstract Future<Texture2D> textureReplacement { get; }

    public void Awake() { }
}
}
