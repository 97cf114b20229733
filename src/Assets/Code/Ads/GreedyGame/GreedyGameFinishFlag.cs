/*
 * A native-ad finish flag that picks its texture from a static, unserialized list shared by all
 * flags.
 */
using System;
using System.Collections.Immutable;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public class GreedyGameFinishFlag : GreedyGameNativeAd {
    [NonSerialized] public static ImmutableList<Texture2D> textures =
      ImmutableList<Texture2D>.Empty;

    public override System.Collections.Generic.IList<Texture2D> textureSource => textures;
  }
}
