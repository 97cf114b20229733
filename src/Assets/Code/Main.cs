/*
 * Scene root component holding inspector-assigned references to screens, audio, background,
 * terrain and UI panels. Awake resets the three screen collections to empty arrays and calls
 * TestingShortcuts.init. In the editor only, it also adds a GameObject carrying a PerformanceTest
 * component.
 */
using Assets.Code.Screens;
using Assets.Code.Screens.Unlock;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using System;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Components;
using Assets.Code.GameType;
using UnityEngine;
using Assets.Code.Performance;

namespace Assets.Code {
  public class Main : MonoBehaviour, IMB_Awake {
    public DataForGameType gameData;
    public ScreensBinding screens;
    public RectTransform additionalButtonsPanel;
    public ImmutableArray<ItemUnlockScreen> unlockScreens { get; private set; }
    public ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds { get; private set; }
    public ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens { get; private set; }
    public SpriteRenderer background;
    public UIClickForwarder noAds;
    [SerializeField] OfferwallButtonPositions _offerwallButtonPositions;
    public OfferwallButtonPositions offerwallButtonPositions => _offerwallButtonPositions;
    /// <summary>
    /// Starts as none and is NonSerialized, so the inspector never fills it; it changes only by
    /// assignment from code.
    /// </summary>
    [NonSerialized] public Option<RateUs> rateUs = F.none<RateUs>();
    public const bool useInterpolation = true;
    public Ferr2DT_PathTerrain menuTerrain;
    public AudioSource backgroundAudio;
    public AudioBinding audioBinding;
    public GameObject splashGo;
    public GameObject smokeGo;
    public RectTransform canvasForeground;

    public void Awake() {
      // ImmutableArray is a struct whose default value is uninitialized, so these assignments give
      // later readers a usable empty array instead.
      unlockScreens = ImmutableArray<ItemUnlockScreen>.Empty;
      unlockScreensWithAds = ImmutableArray<ItemUnlockScreenWithAds>.Empty;
      buyWholeGameScreens = ImmutableArray<IHasBuyWholeGameButton>.Empty;

      TestingShortcuts.init();
      if (Application.isEditor) {
        var go = new GameObject("Performance");
        go.AddComponent<PerformanceTest>();
      }
    }
  }
}
