/*
 * Adds coin packs, energy refill pricing and a coins-for-world confirmation dialog on top of the
 * shared purchase setup. init runs the base setup and then sends energy-button clicks to the
 * shop's Energy tab. onBillingSupported shows fallback prices, replaces them with store prices as
 * details arrive, and binds each coin button to its pack. A completed coin purchase adds to the
 * shared GameCoinsModel, waits for the shop's coin animation, then pushes the resulting screen
 * intent on onCoinsPurchased, while disableAdsRefs adds the coin packs to the base class's flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Unlock;
using Assets.Code.Utils;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using System.Collections.Immutable;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Init {
    public class PurchasesInitPartFKRs : PurchasesInitPart {
        readonly ScreensBinding screens;
        readonly ScreensInitPartFKR screenInitPartFkr;
        private readonly FKRsGameConfig gameConfig;
        private readonly GameCoinsModel gameCoins;
        private readonly GameCoinsView gameCoinsView;
        private readonly GameEnergyView gameEnergyView;
        /// <summary>
        /// Coin packs in the same order as shopScreen.buyCoinsButtons: button i sells iapCoins[i],
        /// and that index also picks the AE_BuyCoinsPack.PackSize value.
        /// </summary>
        private readonly List<IAPWithAmountAndExtraAmount> iapCoins;
        private readonly ShopScreen shopScreen;

        /// <summary>
        /// Read in onBillingSupported for its SKU and fallback price, so it has to be assigned
        /// before that method runs.
        /// </summary>
        public IAP refillFuelIap;

        /// <summary>
        /// Emits the screen change intent produced by the shop's coin animation after each
        /// successful coin purchase.
        /// </summary>
        private readonly Subject<IScreenChangeIntent> onCoinsPurchased = new Subject<IScreenChangeIntent>();
        public PurchasesInitPartFKRs(
            ImmutableArray<CarsSkinModel> cModels,
            ImmutableArray<WorldModel> wModels,
            Future<LORVARELAds> adsF,
            ScreensBinding screens,
            GameType.GameIAPs iaps,
            ITLPIAB iab,
            ScreensInitPartFKR screenInitPartFkr,
            UIClickForwarder noAds,
            IRxRef<bool> unlockedAll,
            ImmutableArray<ItemUnlockScreen> unlockScreens,
            ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
            LORVARELAnalytics analytics,
            FKRsGameConfig gameConfig,
            DialogFactory dialogFactory,
            GameCoinsModel gameCoins,
            GameCoinsView gameCoinsView,
            GameEnergyView gameEnergyView,
            List<IAPWithAmountAndExtraAmount> iapCoins,
            ShopScreen shopScreen,
            Future<Unit> noAdsDisabled
        ) : base(cModels, wModels, adsF, screens, iaps, iab, screenInitPartFkr, noAds, unlockedAll, unlockScreens, buyWholeGameScreens, analytics, dialogFactory, noAdsDisabled) {
            this.screens = screens;
            this.screenInitPartFkr = screenInitPartFkr;
            this.gameConfig = gameConfig;
            this.gameCoins = gameCoins;
            this.gameCoinsView = gameCoinsView;
            this.iapCoins = iapCoins;
            this.shopScreen = shopScreen;
            this.gameEnergyView = gameEnergyView;
        }

        public override void init() {
            base.init();
            // 600 when testing shortcuts are on, otherwise the configured world unlock duration.
            var energyRefillTime = TestingShortcuts.enabled ? 600f : gameConfig.generalKids.worldUnlockDuration;

            // The emitted flag decides whether the click should open the shop; nothing happens
            // when it is false or when the shop is already showing, so the Energy tab is not
            // pushed while the shop is open.
            gameEnergyView.onBuyEnergyClicked.subscribe(changeScreen => {
                var currentScreen = sc.active.value;
                if (changeScreen && !(currentScreen is ShopScreen)) {
                    analytics.report(new AE_TapEnergyCoins(AE_TapEnergyCoins.ButtonType.Energy, sc.active.value.analyticsScreenName));
                    sc.eventStream.push(new ScreenEventOpenShop(ScreenEventOpenShop.Tab.Energy));
                }
            });
        }

        /// <summary>
        /// Asks the player to confirm spending price coins on world; for price 500, Yes takes 500
        /// from gameCoins.coins, unlocks the world for good and reports success, while No or
        /// closing the dialog reports a failed confirmation with the same price.
        /// </summary>
        private void buyWorld(WorldModel world, int price) {
            Act<bool> reportAnalytics = (bool success) =>
                analytics.report(new AE_WorldUnlockConfirmation(
                    world.name,
                    AE_WorldUnlockConfirmation.Method.Coins,
                    success,
                    price
            ));

            var buttonYes = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("Yes", ModalDialog.ButtonColor.GREEN),
                new ModalDialog.BA_Code(() => {
                    gameCoins.coins -= price;
                    world.unlockPermanently();
                    reportAnalytics(true);
                    // Unwinds to world select first so car select opens from there rather than
                    // from whatever screen the dialog was shown over.
                    sc.backTo(screens.worldSelect);
                    sc.changeScreen(screens.carSelect);
                })
            );

            // Shared by the No button and closeAction, so dismissing the dialog reports the same
            // failure as pressing No.
            var ba = new ModalDialog.BA_Code(() => { reportAnalytics(false); });

            var buttonNo = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("No", ModalDialog.ButtonColor.ORANGE),
                ba
            );

            ModalDialog.run(
                $"Are you sure you want to spend {price} coins to buy this world?",
            //Yes No
                new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(buttonYes, buttonNo),
                dialogFactory.pool,
                closeAction: ba
            );
        }

        protected override void onBillingSupported(
            ITLPSupportedIAB iab,
            ImmutableArray<CarsSkinModel> cModels,
            ImmutableArray<WorldModel> wModels,
            ImmutableArray<ItemUnlockScreen> unlockScreens,
            ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
            UIClickForwarder noAds,
            LORVARELAnalytics analytics
        ) {
            base.onBillingSupported(iab, cModels, wModels, unlockScreens, buyWholeGameScreens, noAds, analytics);
            // Start screen taps are reported as a home screen action and then still open the shop;
            // on the play or shop screen the tap is ignored after that report check.
            gameCoinsView.onBuyCoinsClicked.subscribe(_ => {
                var currentScreen = sc.active.value;
                if (currentScreen is StartScreen) 
                    analytics.report(new AE_DrasatorHomeScreen(DrasatorPrefs.instance, AE_DrasatorHomeScreen.Action.TapBuyCoins));
                if (currentScreen is PlayScreen || currentScreen is ShopScreen) return;

                analytics.report(new AE_TapEnergyCoins(AE_TapEnergyCoins.ButtonType.Coins, sc.active.value.analyticsScreenName));
                sc.eventStream.push(new ScreenEventOpenShop(ScreenEventOpenShop.Tab.Coins));
            });

            var energyIAP = iab.getPurchase(refillFuelIap.skuForCurrentPlatform);
            var energyPriceText = shopScreen.buyEnergyTab.buyButton.price;
            // Shows the configured euro-cent price until store details arrive, e.g. 199 becomes
            // 1.99 formatted with the current culture's currency symbol; empty details later clear
            // the text.
            energyPriceText.text = (refillFuelIap.priceEuroCents / 100.0).ToString("C");
            energyIAP.details.subscribe(skuOpt => {
                energyPriceText.text = skuOpt.fold("", (sku) => sku.price);
            });

            // Iterates by button count and indexes iapCoins with the same i, so iapCoins needs at
            // least as many entries as there are buttons.
            for (var i = 0; i < shopScreen.buyCoinsButtons.Count; i++) {
                var currentIap = iapCoins[i];
                var currentButton = shopScreen.buyCoinsButtons[i];
                var coinsIap = iab.getPurchase(iapCoins[i].skuForCurrentPlatform);

                // Holds the latest store price string for the AE_StoreIAP report; it stays empty
                // if no details arrived before the purchase finishes.
                string price = "";
                currentButton.price.text = (currentIap.priceEuroCents / 100.0).ToString("C");
                coinsIap.details.subscribe(skuOpt => {
                    var p = skuOpt.fold("", (sku) => sku.price);
                    currentButton.price.text = p;
                    price = p;
                });
                currentButton.amount.text = currentIap.amount.ToString();
                // Copies i because the lambda would otherwise capture the single loop variable and
                // see its final value, the button count, at click time.
                int packIndex = i;
                currentButton.button.onClick.subscribe(_ => {
                    PurchasesInitPart.purchaseItem(sc, useParentalGate, analytics, iab, currentIap.toPurchaseOrder, screens, dialogFactory).onComplete(success => {
                        var action = success ? AE_StoreIAP.IAPAction.PurchaseComplete : AE_StoreIAP.IAPAction.PurchaseFailed;
                        if (success) {
                            // savedCoins is credited at once, while viewCoins is only synced to it
                            // after the outer coinsAcquired future completes, so the shown balance
                            // changes at that later point.
                            gameCoins.savedCoins += currentIap.totalAmount;
                            analytics.report(new AE_BuyCoinsPack(
                                WorldModel.countLevelsCompleted(wModels),
                                currentIap.totalAmount,
                                (AE_BuyCoinsPack.PackSize) packIndex
                            ));
                            shopScreen.coinsAcquired(currentIap.totalAmount).onComplete(f => {
                                gameCoins.viewCoins = gameCoins.savedCoins;
                                // The inner future yields the screen intent; back() is called
                                // before the intent is pushed to subscribers.
                                f.onComplete(intent => {
                                    sc.back();
                                    onCoinsPurchased.push(intent);
                                });
                            });
                        }
                        else {
                            analytics.report(new AE_BuyFailed(
                                WorldModel.countLevelsCompleted(wModels),
                                currentIap.totalAmount
                            ));
                        }

                        // Reported on both success and failure, with the coin balance and captured
                        // price as they stand when the purchase completes.
                        analytics.report(new AE_StoreIAP(
                            gameCoins.coins,
                            car: Option<CarsSkinModel>.None,
                            payingUser: DrasatorPrefs.instance.isPayingUser,
                            iapType: AE_StoreIAP.IAPType.Coins,
                            iapAction: action,
                            value: F.some(currentIap.totalAmount),
                            price: F.some(price),
                            highestUnlocked: screenInitPartFkr.highestWorldLevelUnlocked()
                        ));
                    });
                });

            }
        }

        /// <summary>
        /// Appends one everBeenPurchased flag per coin pack to the base flags, so the result has
        /// the base count plus iapCoins.Count entries.
        /// </summary>
        protected override IEnumerable<IRxVal<bool>> disableAdsRefs() =>
            base.disableAdsRefs().Concat(
                from iap in iapCoins select tlpIab.getPurchase(iap.skuForCurrentPlatform).everBeenPurchased
            );
    }
}
