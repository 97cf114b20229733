/*
 * Base for native-ad sprites. On Awake it waits for the play screen to initialize, then puts a
 * random texture from the subclass's textureSource onto the sprite. If no texture is picked it
 * calls onNoTexture, which by default deactivates the game object.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public abstract class GreedyGameNativeAd : MonoBehaviour, IMB_Awake {
    [SerializeField] SpriteRenderer spriteToReplace;

    public abstract System.Collections.Generic.IList<Texture2D> textureSource { get; }
    public void Awake() {
      // Nothing is chosen in Awake itself; the choice waits for this callback, so textures added
      // to the source before the play screen initializes can still be used.
      Screens.PlayScreen.onPlayScreenInitialized(ps => {
        var textureOpt = textureSource.random();
        if (textureOpt.isDefined) {
          var texture = textureOpt.get;
          spriteToReplace.replaceSpriteTexture(texture);
          if (shouldLog) Log.verbose($"Replaced texture with {texture}");
        }
        else onNoTexture();
      });
    }

    /// <summary>
    /// Subclasses may override this to keep the object visible.
    /// </summary>
    protected virtual void onNoTexture() {
      gameObject.SetActive(false);
      if (shouldLog) log("No texture, disabling game object.");
    }

    protected bool shouldLog {
      get { return Log.isVerbose; }
    }
    
    protected void log(object o) => Log.verbose($"[{nameof(GreedyGameNativeAd)}|{name}] {o}");
  }
}
