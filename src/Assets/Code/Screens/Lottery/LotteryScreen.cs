/*
 * Runs a lottery of up to three boxes, each hiding a random car from the selected world that is
 * still locked. Awake clones one box per target and wires up the clicks, and play resets the boxes
 * and picks the cars. The first box click charges boxPrice, unlocks that box's car and starts a
 * wave that opens the remaining boxes 1.5 seconds apart. Each revealed car can then be bought for
 * additionalCarPrice. The great button plays the box tweens backwards and then pushes a back
 * event. init must run before any click, because the handlers read gameCoins and lotteryCfg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Assets.Code.Configuration.CoinsSettings;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using DG.Tweening;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens.Lottery {
  public class LotteryScreen : Screen, IMB_Update, IMB_Awake {
    public LotteryBoxBinding prefab;
    public Transform[] targets;
    public UIClickForwarder greatButton;
    /// <summary>
    /// Box i shows randomCars[i] and sits at targets[i]. play indexes boxes 0 to 2, so at least
    /// three targets are needed.
    /// </summary>
    readonly List< LotteryBoxBinding > boxes = new List<LotteryBoxBinding>();
    readonly List< CarsSkinModel > randomCars = new List<CarsSkinModel>();
    GameCoinsModel gameCoins;
    GameCoinsView gameCoinsView;
    Assets.Code.Configuration.CoinsSettings.Lottery lotteryCfg;
    /// <summary>
    /// True once the paid first box has been clicked in the current round; play resets it. Delayed
    /// callbacks check it so they stop after a reset.
    /// </summary>
    bool opened;
    bool greatPressed;

    public bool boxesOpened { get { return opened; } }

    public LotteryScreen init(GameCoinsModel gameCoins, GameCoinsView gameCoinsView, Assets.Code.Configuration.CoinsSettings.Lottery lotteryCfg) {
      this.gameCoins = gameCoins;
      this.gameCoinsView = gameCoinsView;
      this.lotteryCfg = lotteryCfg;
      return this;
    }

    public void Update() {
      foreach (var box in boxes) {
        // Rotates about 15 degrees per second around the screen's z axis.
        box.spinningShine.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 15);
      }
    }

    public void play() {
      opened = false;
      greatPressed = false;
      greatButton.gameObject.SetActive(opened);
      
      // With no selected world the round stops here, after hiding the great button, and the boxes
      // and cars from the last round are left as they were.
      if (selectedWorld == null) return;
      
      var availableCars = selectedWorld.value.carsSkinModels
        .Where(car => !car.isUnlocked.value)
        .ToList();
      
      randomCars.Clear();

      // Capped at three boxes. For example, with 2 locked cars boxes 0 and 1 are prepared and box
      // 2 is hidden.
      var maxBoxes = Math.Min(availableCars.Count, 3);
      for (var i = 0; i < maxBoxes; i++) {
        var car = availableCars[UnityEngine.Random.Range(0, availableCars.Count)];
        randomCars.Add(car);
        // Removing the chosen car means no car is drawn twice.
        availableCars.Remove(car);
      }

      for (var i = 0; i < maxBoxes; i++) {
        prepareBox(boxes[i]);
      }

      for (var i = maxBoxes; i < 3; i++) {
        boxes[i].gameObject.SetActive(false);
      }
    }

    static void prepareBox(LotteryBoxBinding lotteryBoxBinding) {
      lotteryBoxBinding.gameObject.SetActive(true);
      lotteryBoxBinding.opened = false;
      lotteryBoxBinding.openingFlash.gameObject.SetActive(false);
      lotteryBoxBinding.openingFlashBang.gameObject.SetActive(false);
      lotteryBoxBinding.carButton.gameObject.SetActive(false);
      lotteryBoxBinding.box.SetActive(true);
      lotteryBoxBinding.glitter.Play();

      // Resets the scale because the great button played this tween backwards at the end of the
      // last round.
      lotteryBoxBinding.boxDoTween.gameObject.transform.localScale = Vector3.one;
      lotteryBoxBinding.boxDoTween.CreateTween();
      lotteryBoxBinding.boxDoTween.DORestart();

      // A random delay of 0.25 to 2 seconds makes the boxes start shaking at different times.
      ASync.WithDelay(
        UnityEngine.Random.Range(0.25f, 2f),
        () => {
          lotteryBoxBinding.boxShake.CreateTween();
          lotteryBoxBinding.boxShake.DORestart();
        },
        null
      );
    }

    void openBox(
      LotteryBoxBinding lotteryBoxBinding,
      CarsSkinModel carToShow,
      bool fireworks
    ) {
      // Set at once, so further clicks on this box and openInWave both skip it.
      lotteryBoxBinding.opened = true;

      if (fireworks) {
        lotteryBoxBinding.openingFlashBang.gameObject.SetActive(true);
        lotteryBoxBinding.openingFlashBang.Play();
      }

      lotteryBoxBinding.openingFlash.gameObject.SetActive(true);
      lotteryBoxBinding.openingFlash.Play();

      ASync.WithDelay(
        0.25f,
        () => {
          // If play reset the round within the 0.25 second delay, the car reveal is dropped.
          if (!opened) return;
          lotteryBoxBinding.box.SetActive(false);
          lotteryBoxBinding.carButton.setModel(carToShow, lotteryCfg.additionalCarPrice);
          lotteryBoxBinding.carButton.gameObject.SetActive(true);
        }
      );
    }

    /// <summary>
    /// Opens the first active box that is still closed, with its matching car, and calls itself
    /// again 1.5 seconds later. When no box is left, it shows the great button popping in. The
    /// chain ends once opened is reset.
    /// </summary>
    void openInWave() {
      if (!opened) return;
      var firstNotOpened = boxes.FirstOrDefault(box =>
        !box.opened && box.gameObject.activeSelf);
      if (firstNotOpened != null) {
        var index = boxes.IndexOf(firstNotOpened);

        // Guards against a box whose index has no drawn car.
        if (index < 0 || index >= randomCars.Count) {
          Log.error($"LotteryScreen bad index: [{index}], {nameof(randomCars)}.Count == [{randomCars.Count}]");
        } else {
          openBox(firstNotOpened, randomCars[index], false);
          ASync.WithDelay(1.5f, openInWave);
        }
      } else {
        greatButton.gameObject.SetActive(opened);
        greatButton.transform.localScale = Vector3.one;
        // From() makes the button grow from zero to its normal scale.
        greatButton.transform.DOScale(Vector3.zero, 0.25f).From();
      }
    }

    public void Awake() {
      for (var i = 0; i < targets.Length; i++) {
       boxes.Add(prefab.clone(null, null, targets[i]));
       var lotteryBoxBinding = boxes[i];
       // Per-iteration copy, so each closure keeps its own index.
       var carIndex = i;
      lotteryBoxBinding.gameObject.uiClick().subscribe(_ => {
        if(lotteryBoxBinding.opened) return;

        // Only the first click of a round costs boxPrice. Clicks while the wave is running just
        // reveal that box early, without any charge.
        if (!opened) {
          //take price
          gameCoins.coins -= lotteryCfg.boxPrice;
          // unlock car
          randomCars[carIndex].unlockPermanently();
          // show score
          gameCoinsView.gameObject.SetActive(true);

          openBox(lotteryBoxBinding, randomCars[carIndex], true);
          opened = true;
          // open the next box in 1.5sec
          ASync.WithDelay(1.5f, openInWave);
        } else {
          openBox(lotteryBoxBinding, randomCars[carIndex], false);
        }
      });

      lotteryBoxBinding.carButton.gameObject.uiClick().subscribe(_ => {
        // Cars already unlocked ignore the click; this includes the one won with the paid box.
        if (randomCars[carIndex].isUnlocked.value) return;

        // For example, with 100 coins and a price of 150, nothing is charged and a need-more-coins
        // event is pushed.
        if (gameCoins.coins >= lotteryCfg.additionalCarPrice) {
            lotteryBoxBinding.openingFlashBang.gameObject.SetActive(true);
            lotteryBoxBinding.openingFlashBang.Play();

            gameCoins.coins -= lotteryCfg.additionalCarPrice;
          randomCars[carIndex].unlockPermanently();
          } else {
            eventStream.push(ScreenEventNeedMoreCoins.instance);
          }
      });
      }

      greatButton.onClick.subscribe(_ => {
        // Ignores repeated taps while the button is shrinking.
        if (greatPressed) return;
        greatPressed = true;

        var scaleDuration = 0.25f;
        greatButton.transform
          .DOScale(Vector3.zero, scaleDuration)
          .OnComplete(() => {
            greatButton.gameObject.SetActive(false);
            greatButton.transform.localScale = Vector3.one;

            // Waits for the longest box tween, but at least 1 second. Durations of 0.5 and 0.8
            // give 1 second; 1.2 gives 1.2 seconds.
            var timeToPlayBoxOutAnimation = boxes.Select(box => box.boxDoTween.duration)
                .Aggregate(1f, Mathf.Max);
            foreach (var box in boxes) {
              box.boxDoTween.DOPlayBackwards();
            }
            ASync.WithDelay(
              timeToPlayBoxOutAnimation,
              () => eventStream.push(ScreenEventBackClicked.once)
            );
          });
      });
    }
  }
}
