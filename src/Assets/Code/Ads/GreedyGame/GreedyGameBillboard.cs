/*
 * A native-ad billboard that takes its texture from a static list shared by every billboard. When
 * there is no texture, it either hides its object or, in LeaveDefaultTexture mode, keeps its
 * sprite and only logs.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using GreedyGame.Runtime;

namespace Assets.Code.Ads.GreedyGame {
  public class GreedyGameBillboard : GreedyGameNativeAd {
    /// <summary>
    /// Being static and NonSerialized, this list is shared by all billboards and is not saved with
    /// the scene.
    /// </summary>
    [NonSerialized] public static ImmutableList<Texture2D> textures = 
      ImmutableList<Texture2D>.Empty;

    public enum NoFillMode {
      DisableGameObject, LeaveDefaultTexture
    }
    [SerializeField] NoFillMode noFillMode;

    public override System.Collections.Generic.IList<Texture2D> textureSource => textures;
    protected override void onNoTexture() {
      if (noFillMode == NoFillMode.DisableGameObject)
        base.onNoTexture();
      else
        if (shouldLog) log("No texture, leaving default for game object");
    }
  }
}
