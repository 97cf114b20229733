/*
 * Runs the reward sequence shown after a level ends. On a win, refresh picks either a random
 * locked car or coins as the prize and resets the sequence flags. Update then pops up the prize
 * box once the tween list is empty and opens it 1.5 seconds later. Opening the box either reveals
 * the car, which is unlocked on click or after a delay, or counts the coins up, offers to double
 * them through a rewarded ad and moves them to the player's balance. Each path ends in outro,
 * which hides the box and shows the screen buttons, and guard flags keep openBox and outro from
 * running twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using com.beltelor.TLPLib.Logger;

namespace Assets.Code.Screens.Forwarded
{
    public class LevelFinishedScreenWithCoins : LevelFinishedScreen
    {
        /// <summary>
        /// Prize of a single car skin, which is unlocked when the prize is claimed.
        /// </summary>
        public struct CarWinnings
        {
            public readonly CarsSkinModel car;

            public CarWinnings(CarsSkinModel car)
            {
                this.car = car;
            }
        }

        public struct CurrencyWinnings
        {
            public readonly int amount;
            /// <summary>
            /// Stored as given; neither constructor multiplies amount by it.
            /// </summary>
            public readonly int placeCoinMultiplier;

            public CurrencyWinnings(int amount)
            {
                this.amount = amount;
                this.placeCoinMultiplier = 1;
            }

            /// <summary>
            /// Divides amount by denominator and rounds to the nearest integer, so 300 with a
            /// denominator of 4 gives 75. The multiplier is stored unchanged.
            /// </summary>
            public CurrencyWinnings(int amount, int multiplier, int denominator)
            {
                this.amount = amount;
                this.placeCoinMultiplier = multiplier;
                this.amount = Mathf.RoundToInt((float)amount / denominator);
            }
        }

        [SerializeField] private com.beltelor.TLPLib.Components.UIClickForwarder box;

        [SerializeField]protected WinningsBox winningsBox;
        [SerializeField] protected UIEventsHack buttonDisable;
        [SerializeField] private CoinPool coinPool;

        /// <summary>
        /// Coin count shown in the box. The subscription in init writes each change to the label,
        /// and tweens move it toward currencyTarget.
        /// </summary>
        protected readonly RxRef<int> currencyCurrent = new RxRef<int>(0);
        /// <summary>
        /// Value the display tweens count toward; a successful ad reward doubles it.
        /// </summary>
        protected int currencyTarget;

        private readonly System.Random random = new System.Random();

        private GameCoinsModel gameCoins;
        protected GameCoinsView gameCoinsView;

        /// <summary>
        /// Picked in refresh on a won level and read again by openBox when the prize is revealed.
        /// </summary>
        protected Either<CarWinnings, CurrencyWinnings> winnings;

        private bool levelWon;

        /// <summary>
        /// Sequence flags that refresh clears on a win. boxShown stops Update from popping the box
        /// again, doubleUp blocks the coin tap during doubling, and transfer gates startTransfer.
        /// </summary>
        private bool boxShown;
        private bool doubleUp;
        private bool transfer;
        protected bool boxOpened;
        protected bool outroStarted;
        
        /// <summary>
        /// Car-click subscription from the last refresh. It is dropped before a new one is made, so
        /// click handlers do not pile up.
        /// </summary>
        private ISubscription lastsub;
        /// <summary>
        /// True while a box animation plays; handleBack swallows back presses during that time.
        /// </summary>
        private bool particlesAnimating;

        protected override void init()
        {
            base.init();
            // Update waits for this tween list to be empty before it shows the box, and the coin
            // tap is refused while the list holds tweens.
            numbers = new List<LinearTweenData>();

            // Tapping the closed box opens it early, using the same arguments as the automatic
            // open in Update; openBox ignores whichever call comes second.
            box.onClick.subscribe(delegate { openBox(false, false, true, 0); });
            currencyCurrent.subscribe(v => winningsBox.coinAmountText.text = v.ToString());

            // The double-coins button hides itself and shows a rewarded ad. If the ad succeeds,
            // the target doubles after the double-up animation. If the ad fails, the transfer
            // starts after 0.5 seconds, and if no ad is shown it starts at once.
            winningsBox.doubleCoins.onClick.subscribe(unit =>
            {
                winningsBox.doubleCoins.gameObject.SetActive(false);
                showIncentivizedAd().onComplete(result =>
                {
                    if (result.isSome)
                    {
                        result.get.onComplete(success =>
                        {
                            if (success)
                            {
                                doubleUp = true;
                                winningsBox.doubleUpAnimation.gameObject.SetActive(true);
                                winningsBox.doubleUpAnimation.DORestart();

                                // Doubling waits for the animation, then a tween counts, for
                                // example, 120 up to 240. When that tween ends, the animation
                                // plays in reverse and the transfer follows after the same
                                // duration.
                                ASync.WithDelay(winningsBox.doubleUpAnimation.duration, () =>
                                {
                                    currencyTarget *= 2;
                                    numbers.Add(new LinearTweenData(currencyCurrent, currencyTarget, () =>
                                    {
                                        doubleUp = false;
                                        winningsBox.doubleUpAnimation.DOPlayBackwards();
                                        ASync.WithDelay(winningsBox.doubleUpAnimation.duration, startTransfer);
                                    }));
                                });
                            }
                            else
                            {
                                ASync.WithDelay(0.5f, startTransfer);
                            }
                        });
                    }
                    else
                    {
                        startTransfer();
                    }
                });
            });

            // Tapping the opened coins skips the double offer. This works only when no tween is
            // running and no doubling is under way, so the transfer adds the final count.
            winningsBox.boxOpenCoins.gameObject.uiClick().subscribe(delegate
            {
                if (numbers.Count > 0 || doubleUp) return;
                winningsBox.doubleCoins.gameObject.SetActive(false);
                startTransfer();
            });
        }

        protected override ScreenEvent onHomeClicked
        {
            get { return ScreenEventCarSelectClicked.instance; }
        }

        /// <summary>
        /// Runs once per sequence, and only after currencyBoxOpened has set transfer. It adds the
        /// displayed count to the balance at once, then tweens the display down to zero while 15
        /// coins fly to the balance icon. The end of that tween calls outro.
        /// </summary>
        protected void startTransfer()
        {
            if (!transfer) return;
            transfer = false;
            var lastData = new LinearTweenData(currencyCurrent, 0, outro);
            // Adds the value currently shown, which is why callers wait for the count-up to
            // finish.
            gameCoins.coins += currencyCurrent.value;
            numbers.Add(lastData);
            CoinTransferAnimation.spawnNewCoins(15, lastData.duration, transform, coinPool.pool, () => gameCoinsView.iconPosition);
        }

        /// <summary>
        /// Turns both opening flash particle systems on or off. Any exception is caught and logged,
        /// together with whether winningsBox is null and whether this component still exists by
        /// Unity's bool conversion.
        /// </summary>
        protected void setParticleSystemsActive(bool value)
        {
            try
            {
                winningsBox.openingFlash.gameObject.SetActive(value);
                winningsBox.openingFlashBang.gameObject.SetActive(value);

                if (value)
                {
                    winningsBox.openingFlash.Play();
                    winningsBox.openingFlashBang.Play();
                }
                else
                {
                    winningsBox.openingFlash.Stop();
                    winningsBox.openingFlashBang.Stop();
                }
            }
            catch (Exception e)
            {
                Log.error("Error when activating/deactivating particles " + $"{nameof(winningsBox)} {winningsBox == null}" +
                                  $", {nameof(LevelFinishedScreenWithCoins)} {(bool)this}", e);
            }
        }

        /// <summary>
        /// After a 0.25 second delay, closedBoxActive and glitterActive set whether the closed box
        /// and the glitter are visible. forceOpenedBoxActive shows the coin box at that same point,
        /// and prizePopDelay delays the prize reveal after it.
        /// </summary>
        protected virtual void openBox(bool closedBoxActive, bool forceOpenedBoxActive, bool glitterActive,
            float prizePopDelay)
        {
            if (boxOpened) return;
            boxOpened = true;

            setParticleSystemsActive(true);

            ASync.WithDelay(
                0.25f,
                delegate
                {
                    winningsBox.boxClosed.gameObject.SetActive(closedBoxActive);
                    winningsBox.glitter.gameObject.SetActive(glitterActive);
                    winningsBox.openingFlashBang.gameObject.SetActive(glitterActive);

                    winningsBox.glitter.Play();

                    if (forceOpenedBoxActive)
                        winningsBox.boxOpenCoins.gameObject.SetActive(true);

                    ASync.WithDelay(prizePopDelay,
                            delegate
                            {
                                // For a car prize, the car button appears, and 1.5 seconds later
                                // the car is unlocked and outro runs, unless a click on the button
                                // did this first. For a coin prize, the display counts up from its
                                // current value to the amount, and then currencyBoxOpened decides
                                // on the double offer.
                                winnings.voidFold(
                                    car =>
                                    {
                                        winningsBox.carButton.gameObject.SetActive(true);

                                        ASync.WithDelay(1.5f, () =>
                                        {
                                            car.car.unlockPermanently();

                                            outro();
                                        });
                                    },
                                    currency =>
                                    {
                                        winningsBox.boxOpenCoins.gameObject.SetActive(true);
                                        gameCoinsView.gameObject.SetActive(true);

                                        currencyTarget = currency.amount;
                                        numbers.Add(new LinearTweenData(currencyCurrent, currencyTarget,
                                            () => currencyBoxOpened(currency)));
                                    });
                            });
                });
        }

        /// <summary>
        /// If a rewarded ad is available, the double button appears and the transfer is allowed
        /// only after its animation. Otherwise the transfer is allowed at once and starts by itself
        /// after 2 seconds.
        /// </summary>
        protected virtual void currencyBoxOpened(CurrencyWinnings currency)
        {
            Action allowTransfer = () => transfer = true;

            if (gameCoins.incentivizedAdAvailable.value)
            {
                winningsBox.doubleCoins.gameObject.SetActive(true);
                winningsBox.doubleAdAnimation.DORestart();
                ASync.WithDelay(winningsBox.doubleAdAnimation.duration, allowTransfer);
            }
            else
            {
                allowTransfer();
                ASync.WithDelay(2.0f, startTransfer);
            }
        }

        /// <summary>
        /// Plays the box pop animation backwards. When it ends, the box, car button, buttonDisable
        /// object, particles and coin view are hidden and the screen buttons are shown.
        /// </summary>
        protected virtual void outro()
        {
            if (outroStarted) return;
            outroStarted = true;
            winningsBox.boxPopAnimation.DOPlayBackwards();
            particlesAnimating = true;

            ASync.WithDelay(winningsBox.boxPopAnimation.duration, () =>
            {
                particlesAnimating = false;
                winningsBox.doubleUpAnimation.gameObject.SetActive(false);
                winningsBox.gameObject.SetActive(false);
                winningsBox.carButton.gameObject.SetActive(false);
                buttonDisable.gameObject.SetActive(false);

                setParticleSystemsActive(false);

                winningsBox.glitter.gameObject.SetActive(false);
                winningsBox.glitter.Stop();

                gameCoinsView.gameObject.SetActive(false);

                showButtons();
            });
        }

        /// <summary>
        /// A car is won only if at least one locked car exists and either this finish count is
        /// listed as guaranteed or a roll in [0, 1) is at most baseCarWinningChance. The car is
        /// then a uniform pick from eligibleCars; otherwise the given coin amount is the prize.
        /// </summary>
        protected virtual Either<CarWinnings, CurrencyWinnings> getRandomWinnings(uint finishedTimes,
            LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars, int currencyWinnings, Option<FinishPlace> placeFinishedOpt)
        {
            if (eligibleCars.Count > 0 && (rewards.guaranteedCarWinningAfter.Contains(finishedTimes) ||
                                           random.NextDouble() <= rewards.baseCarWinningChance))
            {
                return new Either<CarWinnings, CurrencyWinnings>(
                    new CarWinnings(eligibleCars[random.Next(0, eligibleCars.Count)]));
            }
            else
                return new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(currencyWinnings));
        }

        /// <summary>
        /// Coins scale with distance plus a random bonus drawn from randomBar, rounded down. For
        /// example, distance 1000, coinsPerUnit 0.1 and a factor of 0.2 give floor(100 * 1.2) =
        /// 120.
        /// </summary>
        private int generateCurrencyWinnings(float distance, LevelFinishRewards rewards)
        {
            return Mathf.FloorToInt(distance * rewards.coinsPerUnit *
                                    (1f + random.nextFloat(rewards.randomBar.from, rewards.randomBar.to)));
        }

        /// <summary>
        /// Hides buttonDisable and the box parts before refresh decides what to show.
        /// </summary>
        private void hideAll()
        {
            buttonDisable.gameObject.SetActive(false);
            winningsBox.boxClosed.gameObject.SetActive(false);
            winningsBox.boxOpenCoins.gameObject.SetActive(false);
            winningsBox.gameObject.SetActive(false);
            winningsBox.doubleCoins.gameObject.SetActive(false);
        }

        /// <summary>
        /// gameCoinsTpl is read with get and no check, so it must hold both the coin model and the
        /// view.
        /// </summary>
        public override void refresh(LevelId levelId, LevelCompletedData data,
            Option<AdvancedLevelResult> advancedResult, Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl,
            Option<uint> nextWorldUnlocked,
            Action<bool, bool> onExit)
        {
            base.refresh(levelId, data, advancedResult, gameCoinsTpl, nextWorldUnlocked, onExit);
            gameCoins = gameCoinsTpl.get._1;
            gameCoinsView = gameCoinsTpl.get._2;
            hideAll();

            levelWon = data.won;
            int generatedCoins = 0;
            if (levelWon)
            {
                // This cast requires the game config to be an FKRsGameConfig.
                var cfg = (FKRsGameConfig)gameConfig;
                var rewards = cfg.levelFinishSettings;

                // Only cars that are not yet unlocked can be won; when none are left, the prize is
                // always coins.
                var eligibleCars = world.carsSkinModels.Where(c => !c.isUnlocked.value).ToList();

                generatedCoins = generateCurrencyWinnings(data.distance, rewards);
                winnings = getRandomWinnings(data.finishedTimes.value, rewards, eligibleCars, generatedCoins, data.finishPlaceOpt);
                winnings.voidFold(
                    car =>
                    {
                        winningsBox.carButton.setModel(car.car);
                        winningsBox.carButton.transform.localScale = Vector3.one * 1.9f;
                        lastsub?.unsubscribe();
                        // The handler removes itself on the first click, so one claim unlocks the
                        // car and starts outro.
                        lastsub = winningsBox.carButton.gameObject.uiClick().subscribe((unit, subscription) => {
                            car.car.unlockPermanently();
                            subscription.unsubscribe();
                            outro();
                        });
                    },
                    currency => { currencyTarget = currency.amount; });

                // The box stays hidden here until Update shows it, while buttonDisable stays on
                // until outro turns it off.
                buttonDisable.gameObject.SetActive(true);
                winningsBox.boxClosed.gameObject.SetActive(true);
                winningsBox.boxOpenCoins.gameObject.SetActive(false);
                winningsBox.gameObject.SetActive(false);
                // Clearing the flags lets Update pop the box up again for this result.
                boxShown = doubleUp = transfer = outroStarted = boxOpened = false;
            }

            // generatedCoins stays 0 when the level was lost.
            refreshTimers(data, generatedCoins);

            // On a win, the buttons are shown later by outro. On a loss, they are shown together
            // with the interstitial.
            if (levelWon)
            {
                showInterstitialAd();
            }
            else
            {
                showInterstitialAndButtons();
            }
        }

        public override void Update()
        {
            base.Update();
            if (boxOpened)
            {
                // Spins the shine at 15 degrees per second about the z axis while the box is open.
                winningsBox.spinningShine.transform.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 15);
            }

            // Pops the box up once, after the tween list has drained, and then opens it
            // automatically 1.5 seconds later.
            if (!boxShown && levelWon && numbers.Count == 0)
            {
                winningsBox.gameObject.SetActive(true);
                winningsBox.boxPopAnimation.DORestart();

                boxShown = true;
                particlesAnimating = true;
                ASync.WithDelay(1.5f, () =>
                {
                    openBox(false, false, true, 0);
                    particlesAnimating = false;
                });
            }
        }

        public override bool handleBack()
        {
            // Returns true without calling the base handler while an animation runs.
            if (particlesAnimating) return true;
            return base.handleBack();
        }
    }
}
