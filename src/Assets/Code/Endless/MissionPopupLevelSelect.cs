using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Endless {
  /// <summary>Shows the description of the current mission on the level select screen.</summary>
  public class MissionPopupLevelSelect : MonoBehaviour {
    [SerializeField] Text description;

    public void initInfo(string desc) { description.text = desc; }
  }
}
