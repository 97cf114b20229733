/*
 * Inspector-set logo image and play-button offset, by default 150 units down; nothing here reads
 * them.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  public class LogoUIBinding : MonoBehaviour {
    [Help(HelpType.Info, "This image will be replaced by GreedyGame to add brand ad to it.")]
    public Image greedyGameLogo;
    public Vector2 playButtonOffset = new Vector2(0, -150);
  }
}
