/*
 * Asset holding an ordered list of clips played one after another.
 */
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.Sounds {
  [AdvancedInspector(true)]
  public class ChainBackgroundAudio : ScriptableObject {

    [Expandable(true, true)]
    public AudioClip[] chain;
  }
}
