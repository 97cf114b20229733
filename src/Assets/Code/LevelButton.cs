/*
 * Configures one level-select button from a world model and exposes its clicks as a stream of the
 * level id it was last given. setWorld stores the id, shows the number label or the lock depending
 * on whether the level can be played, and toggles optional scale components. It then switches
 * skins: the standard background shows by default. The sixth level gets the special skin in the
 * world with the matching prefix, or an endless icon elsewhere.
 */
using Assets.Code.Models;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class LevelButton : MonoBehaviour, IMB_Awake {
    [SerializeField] protected Text label;
    [SerializeField] protected Image lockImage;
    [SerializeField] protected Image background;
    [SerializeField] Transform textWraper;
    [SerializeField] Text missionLabel;
    [SerializeField] GameObject endlessIcon;
    [SerializeField] GameObject jaltavanSkin;
    [SerializeField] GameObject jaltavanMissionLabel;
    [SerializeField] GameObject jaltavanLogo;
    [SerializeField] GameObject jaltavanText;
    public IObservable<LevelId> onClick;
    LevelId levelId;
    bool useJaltavanSkin;

    public void Awake() {
      // The map reads the field at click time, so a click reports whatever id setLevelId stored
      // last.
      onClick = gameObject.uiClick().map(_ => levelId);
    }

    public void setMissionLabelActive(bool active) {
      jaltavanMissionLabel.SetActive(false);
      missionLabel.gameObject.SetActive(false);

      if (active) { 
        if (useJaltavanSkin)
          jaltavanMissionLabel.SetActive(true);
        else
          missionLabel.gameObject.SetActive(true);
      }
    } 

    public void setLevelId(LevelId levelId) {
      this.levelId = levelId;
      // Ids are zero-based, so id 0 shows "1".
      label.text = (levelId.value + 1).ToString();
    }

    public virtual void setWorld(WorldModel world, LevelId levelId) {
      setLevelId(levelId);

      var canPlay = world.canPlayLevel(levelId);

      label.gameObject.SetActive(canPlay);
      lockImage.gameObject.SetActive(!canPlay);

      foreach (var uiDownScale in gameObject.GetComponent<UIDownScale>().opt())
        uiDownScale.enabled = canPlay;

      foreach (var sinusoidScale in gameObject.GetComponent<SinusoidScale>().opt()) {
        sinusoidScale.enabled = canPlay;
        // Offsets the animation phase by position. For id 5, 5%4/4f gives 0.25, and 5/4/6f gives
        // 1/6 because the integer 1 is divided by 6; the sum times -0.3 is about -0.125.
        sinusoidScale.setTimeShift(
          (levelId.value % 4/4f + levelId.value /4/ 6f) * -.3f
        );
      }
      endlessIcon.SetActive(false);
      jaltavanSkin.SetActive(false);
      background.gameObject.SetActive(true);
      jaltavanLogo.SetActive(canPlay);
      jaltavanText.SetActive(canPlay);

      if(levelId.value == 5) {
        if (world.binding.prefix == "Drasator World 1")
          {

            jaltavanSkin.SetActive(true);
          label.gameObject.SetActive(false);
          background.gameObject.SetActive(false);
        }
        else { 
        endlessIcon.SetActive(canPlay);
        label.gameObject.SetActive(false);
        }
      }
    }
  }
}
