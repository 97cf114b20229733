/*
 * Lets the player pick one unlocked boost and completes the given promise with the chosen boost
 * model. With no unlocked boosts it returns without completing the promise. With exactly one, it
 * shows that boost's tutorial if it has not been shown yet, then completes. With several, it
 * clones an icon per unlocked boost into the grid. If one of them still has an unshown tutorial,
 * only that icon is clickable and it gets a hand animation. Clicking runs the tutorial, hides the
 * other icons, moves the chosen icon to the button position and fades the raycast block. The
 * promise completes once that animation ends.
 */
using System.Linq;
using System.Collections.Generic;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using System;
using com.beltelor.TLPLib.Functional;
using Assets.Code.Bindings;
using Assets.Code.Models;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Utils;

namespace Assets.Code.Screens {
  public class BoostPopup : MonoBehaviour {
    [SerializeField] Transform boostGrid;
    [SerializeField] List<BoostPopupData> boostList;
    [SerializeField] Image raycastBlock;
    [SerializeField] Transform tutorialParent;

    [SerializeField] SinusoidMove animatedHandPrefab;
    [SerializeField] float animDuration = 1f;

    [Serializable]
    public struct BoostPopupData {
      public BoostIconBinding icon;
      public LoadingScreenBinding tutorial;
    }
    public class Init {
      readonly BoostPopup backing;
      const string tutorialTitleText = "New power up unlocked!";

      public Init(
        BoostPopup backing,
        IDictionary<DrasatorPlayUI.BoostType, DrasatorBoostModel> boostModels,
        Promise<DrasatorBoostModel> promise,
        Vector3 buttonPos
      ) {
        this.backing = backing;
        backing.tutorialParent.gameObject.SetActive(false);
        backing.raycastBlock.gameObject.SetActive(true);

        var unlockedBoosts = boostModels
          .Where(b => b.Value.unlocked.value && b.Value.type != DrasatorPlayUI.BoostType.NONE)
          .ToList();
        if (!unlockedBoosts.Any()) return;
        if (unlockedBoosts.Count == 1) {
          var model = unlockedBoosts[0].Value;
          // If no serialized entry matches the boost type, nothing runs and the promise stays
          // pending.
          backing.boostList.find(b => b.icon.boostType == model.type)
            .each(boost => {
              var ftr = tutorialFtr(model, boost);
              ftr.onComplete(_ => promise.complete(model));
            });
          return;
        }

        var instList = new List<BoostIconBinding>();

        // Picks the first unlocked boost, in dictionary enumeration order, whose tutorial has not
        // been shown.
        var maybeNewBoost = unlockedBoosts.find(b => !b.Value.tutorialShown.value).map(b => b.Key);
        Option<SinusoidMove> handAnim = F.none<SinusoidMove>();
        foreach (var boost in backing.boostList) {
          // The dictionary indexer throws if a serialized boost type has no model in the
          // dictionary.
          var model = boostModels[boost.icon.boostType];
          if (!model.unlocked.value || model.type == DrasatorPlayUI.BoostType.NONE)
            continue;
          var boostIcon = boost.icon.clone(parent: backing.boostGrid);
          instList.Add(boostIcon);
          // Kept per icon so repeated clicks during the tutorial or the animation do not start it
          // again.
          bool clicked = false;

          // When every tutorial has been shown, fold returns true and all icons are clickable.
          // Otherwise only the icon matching the new boost gets the enabled gradient and a click
          // handler.
          var isNewBoost = maybeNewBoost.fold(true, newBoost => {
            var selected = newBoost == boostIcon.boostType;
            boostIcon.boostEnabledGradient.gameObject.SetActive(selected);
            boostIcon.boostDisabledGradient.gameObject.SetActive(!selected);

            if (selected) {
              var hand = backing.animatedHandPrefab.clone(parent: boostIcon.transform);
              // Places the hand at its negated offset, moved 150 units down.
              hand.customPos = (-hand.offset + Vector3.down * 150).some();
              handAnim = hand.some();
            }
            return selected;
          });

          if (isNewBoost) {
            boostIcon.gameObject.EnsureComponent<UIClickForwarder>().onClick.subscribe(_ => {
              if (clicked) return;
              clicked = true;
              foreach (var anim in handAnim) UnityEngine.Object.Destroy(anim.gameObject);

              var ftr = tutorialFtr(model, boost);
              ftr.onComplete(___ => {
                foreach (var icon in instList) if (icon != boostIcon) icon.gameObject.SetActive(false);

                // SetUpdate(true) makes the tweens ignore Time.timeScale. This matches the
                // real-time delay below, so the promise completes as the move ends even while the
                // game is paused.
                boostIcon.transform
                  .DOMove(buttonPos, backing.animDuration)
                  .SetUpdate(true);

                backing.raycastBlock
                  .DOFade(0, backing.animDuration)
                  .SetUpdate(true);

                ASync.WithDelay(
                 backing.animDuration,
                  () => promise.tryComplete(model),
                  backing,
                  timeScale: TimeScale.Real
                );
              });
            });
          }
        }
      }

      /// <summary>
      /// Returns an already completed future when the tutorial was shown. Otherwise it shows a
      /// clone of the boost's tutorial and completes when the player clicks the tutorial area.
      /// </summary>
      Future<Unit> tutorialFtr(DrasatorBoostModel model, BoostPopupData boost) => model.tutorialShown.value
              .mapVal(shown => shown
                ? Future<Unit>.successful(F.unit)
                : Future<Unit>.async(p => {
                  backing.tutorialParent.gameObject.SetActive(true);
                  var showTutorialTap = boost.tutorial.clone(parent: backing.tutorialParent);

                  showTutorialTap.title.text = tutorialTitleText;

                  // The flag is set as soon as the tutorial appears, before it is dismissed, so it
                  // will not be shown a second time.
                  model.tutorialShown.value = true;
                  backing.tutorialParent.gameObject.uiClick().subscribe(__ => {
                    backing.tutorialParent.gameObject.SetActive(false);

                    p.complete(F.unit);
                  });
                })
              );
    }
  }
}
