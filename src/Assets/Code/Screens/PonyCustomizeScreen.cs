/*
 * Builds a pony customization screen. Each configured tab's items are expanded into one entry per
 * color whose category matches the item's, and entries are paged six at a time into a fixed set of
 * reused item buttons. Clicking an unlocked or equipped entry toggles it on the static skin, which
 * saves prefs and reapplies to the Spine animation. A locked entry is unlocked directly in the
 * editor or Windows player, through a rewarded ad, or else reported via onLockedItemClick. init
 * must run first: it creates the skin and wires every subscription, and the handlers share the
 * page offset and ad flag captured by refreshSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Pony;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;
using Color = UnityEngine.Color;

namespace Assets.Code.Screens
{
    public class PonyCustomizeScreen : Screen
    {
        public override bool useBackground { get { return false; }}

        [Serializable]
        public class ColorTabData {
            /// <summary>
            /// Only items whose category equals this value get a variant in this color when
            /// initTabs builds entries.
            /// </summary>
            public int category = 0;
            public Color colorLight = Color.white;
            public Color colorDark = Color.white;
            public Material material;
            /// <summary>
            /// Set by init from the position in colorTabData and used as the colorId in the skin
            /// and in equipped checks.
            /// </summary>
            [NonSerialized]
            public int index;
        }
        [Serializable]
        public class TabData {
            public Sprite tabIcon;
            public List<ItemData> items;
        }
        [Serializable]
        public class ItemData {
            [SpineSlot] public string name;
            [SpineSlot] public string[] additionalNames;
            [SpineAtlasRegion] public string atlasRegion;
            public int category;
            public float iconScale = 1;
        }
        /// <summary>
        /// One entry per item and matching color; these are what item buttons hold and what unlock
        /// state is keyed on.
        /// </summary>
        public class ItemWithColor {
            public ItemData item;
            public ColorTabData colorData;

            public ItemWithColor(ItemData item, ColorTabData colorData) {
                this.item = item;
                this.colorData = colorData;
            }
        }

        public SkeletonAnimation ponyAnimation;
        public AtlasAsset atlasAsset;

        public UIClickForwarder play, random, prevButton, nextButton;
        public List<TabData> tabsData;
        public PonyTabButton tabButtonPrefab;
        public RectTransform tabBar;
        public PonyItemButton itemButtonPrefab;
        public RectTransform itemsPanel;
        public List<ColorTabData> colorTabData;
        public Image colorButtonPrefab;
        public RectTransform colorBar;
        public UIClickForwarder buyAll;
        /// <summary>
        /// Replaced in init by a new subject that fires when a locked item is clicked outside the
        /// editor or Windows player and no rewarded ad is available.
        /// </summary>
        public com.beltelor.TLPLib.Reactive.IObservable<Unit> onLockedItemClick;

        const int ITEMS_PER_PANEL = 6;

        /// <summary>
        /// Shared across instances and recreated on each init call from colorTabData.
        /// </summary>
        [NonSerialized]
        public static PonySkin ponySkin;

        /// <summary>
        /// Filled by initTabs with one entry list per tab, in tab order; read by the random button.
        /// </summary>
        readonly List<List<ItemWithColor>> allTabItems = new List<List<ItemWithColor>>();

        public void init(IRxVal<bool> unlockedAll, Future<LORVARELAds> adsF, ITLPIAB iab) {
            buyAll.gameObject.SetActive(false);
            // buyAll stays hidden until billing support is known, and then tracks the inverse of
            // unlockedAll.
            iab.billingSupported.onComplete(supported => {
                // If we don't support in app billing - we're likely on china version and haven't chosen a region yet.
                if (supported.isEmpty) return;
                unlockedAll.subscribe(unlocked => buyAll.gameObject.SetActive(!unlocked));
            });

            // Generate indexes
            int i = 0;
            // Indexes must exist before PonySkin is built and before entries are compared by
            // colorData.index.
            foreach (var c in colorTabData) { c.index = i; i++; }

            var unlockables = new PonyUnlockables("pony-unlockables");
            ponySkin = new PonySkin(colorTabData);
            // Saved choices are restored and applied before the buttons compute their equipped
            // state.
            ponySkin.readPrefs();
            ponySkin.apply(ponyAnimation);
            Subject<PonyItemButton> itemClick = new Subject<PonyItemButton>();

            var buttons = new List<PonyItemButton>();
            // Six buttons are created once and reused for every page and tab; refreshSelection
            // fills them.
            for (int buttonIndex = 0; buttonIndex < ITEMS_PER_PANEL; buttonIndex++) {
                var button = Instantiate(itemButtonPrefab);
                button.transform.SetParent(itemsPanel, false);
                button.gameObject.uiClick().subscribe(_ => {
                    // Slots past the end of the list have a null item, so clicks on them are
                    // ignored.
                    if (button.item != null) {
                        itemClick.push(button);
                    }
                });
                buttons.Add(button);
            }

            var rxTab = initTabs(unlockables);
            var selectedIndex = 0;
            var hasIncentivized = false;
            // Clamps selectedIndex to the current tab's list and fills the buttons from it. For
            // example, with 14 entries and selectedIndex 12, buttons 0 and 1 show entries 12 and
            // 13, and buttons 2 to 5 are emptied.
            Action refreshSelection = () => {
                var items = rxTab.value._3;
                // For an empty tab the buttons and the prev/next arrows keep their previous state.
                if (items.Count == 0) return;

                if (selectedIndex < 0) selectedIndex = 0;
                if (selectedIndex >= items.Count) selectedIndex = items.Count - 1;

                for (var buttonIdx = 0; buttonIdx < ITEMS_PER_PANEL; buttonIdx++) {
                    var namesIdx = selectedIndex + buttonIdx;
                    var button = buttons[buttonIdx];
                    if (namesIdx >= items.Count) {
                        button.item = null;
                        button.setEquipped(false);
                    }
                    else {
                        var item = items[namesIdx];
                        button.item = item;
                        var equipped = ponySkin.activeItems.Values.Any(pid => pid.name == item.item.name && pid.colorId == item.colorData.index);
                        button.setEquipped(equipped);
                        var unlockType = PonyItemButton.LockType.UNLOCKED;
                        // Equipped entries never show as locked, even if they are not in
                        // unlockables.
                        if (!unlockedAll.value && !equipped && !unlockables.isUnlocked(new PonyItemData(item))) {
                            unlockType = hasIncentivized ? PonyItemButton.LockType.LOCKED_WITH_AD : PonyItemButton.LockType.LOCKED;
                        }
                        button.setLockType(unlockType);
                    }
                }

                prevButton.gameObject.SetActive(selectedIndex > 0);
                // Next is shown only while entries lie beyond this page: with 10 entries, offset 0
                // gives 0 < 4 (shown), and offset 6 gives 6 < 4 (hidden).
                nextButton.gameObject.SetActive(selectedIndex < items.Count - ITEMS_PER_PANEL);
            };

            adsF.onComplete(ads => {
                ads.incentivizedAdAvailable.subscribe(hasInc => {
                    // The editor and the Windows player count as having an ad, matching the direct
                    // unlock in the click handler.
                    hasIncentivized = hasInc || Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer;
                    refreshSelection();
                });
            });

            // Switching tabs always returns to the first page.
            rxTab.subscribe(_ => {
                selectedIndex = 0;
                refreshSelection();
            });
            prevButton.onClick.subscribe(_ => {
                selectedIndex -= ITEMS_PER_PANEL;
                refreshSelection();
            });
            nextButton.onClick.subscribe(_ => {
                selectedIndex += ITEMS_PER_PANEL;
                refreshSelection();
            });
            // Lock icons are recomputed whenever unlock-all changes.
            unlockedAll.subscribe(_ => refreshSelection());
            refreshSelection();

            // The local subject is pushed below; the field exposes the same subject to subscribers
            // outside.
            var onLockedItemClick = new Subject<Unit>();
            this.onLockedItemClick = onLockedItemClick;

            itemClick.subscribe(button => {
                ItemWithColor item = button.item;
                // Unlocked or equipped items toggle; locked ones unlock directly in the editor or
                // Windows player, via a rewarded ad when one is available, or else raise
                // onLockedItemClick.
                if (unlockables.isUnlocked(new PonyItemData(item)) || unlockedAll.value || ponySkin.containsItem(item.item.name, item.colorData.index)) {
                    // The refresh updates the equipped highlight before the sparkle plays.
                    addOrRemoveItem(item);
                    refreshSelection();
                    button.sparkle();
                } else {
                    
                    if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
                        // The item is only unlocked here, not equipped; a further click is needed
                        // to add it.
                        unlockables.unlock(new PonyItemData(item));
                        refreshSelection();
                    }
                    else {

                        if(hasIncentivized) {
                            adsF.onComplete(ads => {
                                // Runs for each value that showIncentivized yields; if it yields
                                // none, the click has no effect.
                                foreach(var showCF in ads.showIncentivized()) {
                                    showCF.onComplete(
                                        complete => {
                                            if(complete) unlockables.unlock(new PonyItemData(item));
                                            // Refreshes even when the ad was not completed, in
                                            // which case the entry stays locked.
                                            refreshSelection();
                                        });
                                }
                            });
                        } else {
                            onLockedItemClick.push(F.unit);
                        }
                    }
                }
            });

            random.onClick.subscribe(_=> {
                ponySkin.resetToDefault();
                foreach (var tab in allTabItems) {
                    // From each tab, only entries unlocked or covered by unlock-all are
                    // candidates; whatever random() yields goes through addOrRemoveItem, so
                    // category replacement rules still apply.
                    foreach (var item in tab.Where(item => unlockedAll.value || unlockables.isUnlocked(new PonyItemData(item))).ToArray().random()) {
                        addOrRemoveItem(item);
                    }
                }
                refreshSelection();
            });
        }

        /// <summary>
        /// Toggles an entry on the skin according to its category. In a mustContainExactlyOne
        /// category the category is cleared and the item is set again, so clicking the current
        /// choice keeps it. In a canContainOneOrZero category, clicking the current choice clears
        /// it. Outside both categories, only the item and its additional names are toggled.
        /// </summary>
        void addOrRemoveItem(ItemWithColor item) {
            var itemName = item.item.name;
            var colorId = item.colorData.index;
            var itemCategory = PonySkin.getItemCategory(itemName);
            var mustExactlyOne = PonySkin.mustContainExactlyOne.Contains(itemCategory);
            var canBeAbsent = mustExactlyOne || PonySkin.canContainOneOrZero.Contains(itemCategory);
            // Read before removeWithPrefix clears the category, so the toggle decision reflects
            // the state before the click.
            var alreadyContains = ponySkin.containsItem(itemName, colorId);

            if (canBeAbsent) {
                // Always remove items of this category when adding an item to allow replacing them.
                ponySkin.removeWithPrefix(itemCategory);
            }
            if (alreadyContains && !mustExactlyOne) {
                // If item was selected - remove it when canBeAbsent is true
                ponySkin.removeItem(itemName);
                // Additional slot names are removed and set together with the main name.
                foreach(var name in item.item.additionalNames) { ponySkin.removeItem(name); }
            } else {
                // Add or replace an item
                ponySkin.setItem(itemName, colorId);
                foreach (var name in item.item.additionalNames) { ponySkin.setItem(name, colorId); }
            }
            // Checked after the change, so kunas is added only when galva ends up present, using
            // galva's color.
            if (itemName.StartsWith("galva") && ponySkin.containsItem(itemName, colorId)) {
                // galva does not work unless kunas is there too (for some reason), so let's add it if we've
                // added galva
                ponySkin.setItem("kunas", colorId);
            }
            // Every change is persisted and re-rendered immediately.
            ponySkin.savePrefs();
            ponySkin.apply(ponyAnimation);
        }

        /// <summary>
        /// Creates one tab button per TabData, builds its entry list and grants free unlocks. It
        /// returns a reactive reference to the active tab as (button, data, entries); the first tab
        /// is initially active.
        /// </summary>
        IRxRef<Tpl<PonyTabButton, TabData, List<ItemWithColor>>> initTabs(PonyUnlockables unlockables) {
            IRxRef<Tpl<PonyTabButton, TabData, List<ItemWithColor>>> activeTab = null;
            {
                foreach (var tabData in tabsData) {
                    var items = new List<ItemWithColor>();
                    // Matching entries are counted in rows of six. The first three entries of the
                    // first two rows (entries 1–3 and 7–9) are unlocked for free, while entries
                    // 4–6 and those from 10 on are not.
                    var itemsInRow = 0;
                    var curRow = 1;
                    foreach (var item in tabData.items) {
                        foreach (var colorData in colorTabData) {
                            if (item.category != colorData.category) continue;
                            // Once all items of a row and column
                            // is added - treat next items as a new row

                            itemsInRow++;
                            if (itemsInRow > ITEMS_PER_PANEL) {
                                itemsInRow = 1;
                                curRow++;
                            }

                            var colorItem = new ItemWithColor(item, colorData);
                            items.Add(colorItem);
                            if (curRow <= 2 && itemsInRow <= 3) {
                                unlockables.unlock(new PonyItemData(colorItem));
                            }
                        }
                    }

                    var button = Instantiate(tabButtonPrefab);
                    button.transform.SetParent(tabBar, false);
                    button.setIcon(tabData.tabIcon);
                    // tabsData must be non-empty, because activeTab is dereferenced after the
                    // loop.
                    if (activeTab == null) {
                        activeTab = RxRef.a(F.t(button, tabData, items));
                    }
                    button.gameObject.uiClick().subscribe(_ => {
                        // Each click publishes a new tuple for this tab, which drives the page
                        // reset in init.
                        activeTab.value = F.t(button, tabData, items);
                    });
                    allTabItems.Add(items);
                }
            }

            // On each change, the previous tab's button is deactivated before the subscription
            // below activates the new one.
            activeTab.changes()
                .subscribe(t => t.ua((prev, next) => {
                    prev._1.setActive(false);
                }));
            activeTab.subscribe(next => {
                next._1.setActive(true);
            });

            return activeTab;
        }

        /// <summary>
        /// Does nothing per frame; the screen updates only through the subscriptions made in init.
        /// </summary>
        public void Update() { }
    }
}
