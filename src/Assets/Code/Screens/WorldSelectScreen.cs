/*
 * Builds one button per world from a template inside a grid. A world that has artwork gets it
 * inside the button icon, scaled and offset, drawn on the UI layer. Clicking an unlocked world
 * emits it on worldClick; clicking a locked one opens a short dialog naming the previous world.
 * The buttons are rebound to their worlds on init and each time the screen is enabled, and only
 * active buttons are ticked.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Endless;
using static Assets.Code.Endless.PlayerMissions;
using Assets.Code.Models;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.UI;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class WorldSelectScreen : Screen {
    /// <summary>
    /// Parent that holds the instantiated world buttons.
    /// </summary>
    [SerializeField] GameObject grid = null;
    /// <summary>
    /// Template for every world button; it is hidden once the copies exist.
    /// </summary>
    [SerializeField] WorldButton button = null;

    /// <summary>
    /// Index-aligned with worlds: buttons[i] shows worlds[i].
    /// </summary>
    readonly List<WorldButton> buttons = new List<WorldButton>();
    ImmutableArray<WorldModel> worlds;
    DialogFactory dialogFactory;

    [SerializeField] BuyWorldPopUpBinding buyWorldPopUp;
    [SerializeField] ScrollRect scrollRect;
    readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();

    public Observable<WorldModel> worldClick => _worldClick;

    [SerializeField]
    GameObject[] noAdsObjectsToDisable;

    public void init(ImmutableArray<WorldModel> worlds, DialogFactory dialogFactory) {
      this.worlds = worlds;
      this.dialogFactory = dialogFactory;

      for (int i = 0; i < worlds.Length; ++i) {
        var b = Instantiate(button);
        // Artwork is added only when the binding has this type and a world image.
        var binding = worlds[i].binding as WorldBindingDrasator;
        if (
          binding != null && binding.worldImage != null
        ) {
          var img = Instantiate(
            binding.worldImage);
          b.worldIcon.localScale = Vector3.one*binding.worldImageScale;
          b.worldIcon.localPosition = binding.worldImageOffset;
          img.transform.SetParent(b.worldIcon, false);
          // The UI layer and the Foreground sorting layer keep the world artwork rendering with the UI.
          img.setLayerRecursively(SRLayers.UI);
          var sprites = img.GetComponentsInChildren<SpriteRenderer>();
          foreach (var sprite in sprites) {
            sprite.sortingLayerName = "Foreground";
          }
        }
        b.transform.SetParent(grid.transform, false);
        b.gameObject.SetActive(true);

        // A per-iteration copy of the index; the loop variable itself is shared across iterations,
        // so each lambda would see its final value.
        int number = i;
        b.onClick.subscribe(_ => worldClicked(number));
        // Labels are 1-based: the first world shows 1.
        b.setIndex(i+1);

        buttons.Add(b);
      }
      button.gameObject.SetActive(false);
      refresh();
    }

    /// <summary>
    /// Clears every mission label first, then sets labels only for a mission that has a level or is
    /// of the CompleteHighestLevel type.
    /// </summary>
    public void initMission(Option<MissionDataWithDesc> missionOpt, WorldLevelId highestLevel) {
      foreach(var b in buttons) b.setMissionLabelActive(false);

      foreach (var mission in missionOpt) {
        if (mission.data.missionLevel.isDefined || mission.data.type == MissionType.CompleteHighestLevel) {
          for (int i = 0; i < buttons.Count; i++) {
            // The world number passed is 1-based, so buttons[0] is asked about world 1.
            var shouldActivateLabel = mission.isMissionForWorld((uint) (i + 1), highestLevel);
            buttons[i].setMissionLabelActive(shouldActivateLabel);
          }
        } 
      }
    }

    /// <summary>
    /// Rebinding on enable keeps unlock states current each time the screen is shown.
    /// </summary>
    void OnEnable() {
      refresh();
    }

    public override bool handleBack() {
      return base.handleBack();
    }

    void worldClicked(int number) {
      var world = worlds[number];
      if (world.isUnlocked.value) {
        _worldClick.push(worlds[number]);
      } else {
        // The message names the title of the world just before the clicked one.
        dialogFactory.createShortInfo(
          "To unlock this world finish {0}".f(worlds[number - 1].binding.iapData.defaultLanguageListing.title),
          "Close"
        );
      }
    }

    /// <summary>
    /// Maps a world number to a scroll position: 0 to 2 stay at the left edge, 3 gives 0.25, 4
    /// gives 0.65, and 5 or more the right edge.
    /// </summary>
    public void centerAtWorld(uint worldNr) {
      switch (worldNr) {
        case 0:
        case 1:
        case 2:
          scrollRect.horizontalNormalizedPosition = 0.0f;
          break;
        case 3:
          scrollRect.horizontalNormalizedPosition = 0.25f;
          break;
        case 4:
          scrollRect.horizontalNormalizedPosition = 0.65f;
          break;
        default:
          scrollRect.horizontalNormalizedPosition = 1f;
          break;
      } 
    }

    /// <summary>
    /// Rebinds each button to the world at the same index and makes it active.
    /// </summary>
    public void refresh() {
      for (int i = 0; i < buttons.Count; ++i) {
        buttons[i].gameObject.SetActive(true);
        buttons[i].setWorld(worlds[i]);
      }
    }

    public override void tick() {
      foreach (var worldButton in buttons) {
        if (worldButton.gameObject.activeSelf) {
          worldButton.tick();
        }
      }
    }

    public void disableNoAds() {
      foreach (var go in noAdsObjectsToDisable) {
        go.SetActive(false);
      }
    }
  }
}
