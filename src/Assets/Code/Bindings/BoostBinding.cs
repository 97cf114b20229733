/*
 * Holds inspector-assigned texts, icon transforms, level bar and canvas for one boost entry, with
 * no behaviour.
 */
using game_general.Utils.Behaviours;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Bindings {
  public class BoostBinding : MonoBehaviour {
    public Text lockedText;
    public Text boostName;
    public Text levelNumber;
    /// <summary>
    /// Reads values saved under the old name plusIco, so existing prefabs keep them.
    /// </summary>
    [FormerlySerializedAs("plusIco")]
    public Transform plusIconInactive;
    public Transform plusIconActive;
    public Transform levelsHorizontalList;
    public Transform iconSpace;
    public Transform handPosition;
    public GameObject unlockedGO;
    public BlockBar levels;
    public Canvas canvas;
  }
}
