/*
 * Extends WinningsBox with visuals tied to the finishing place: animations, place text and
 * multiplier image, particle paths and effects, and a per-place trophy table. Trophies maps places
 * 1, 2 and 3 to their TrophyData and returns none for any other place. Each TrophyData pairs a
 * trophy sprite and a multiplier sprite with an integer multiplier. FormerlySerializedAs keeps
 * values saved under the old public field names after the switch to private fields with read-only
 * properties.
 */
using System;
using Assets.Code.Models;
using com.beltelor.TLPLib.Functional;
using DG.Tweening;
using TypeSafe;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class WinningBoxRc : WinningsBox {
    [Serializable]
    public struct Trophies {
      [SerializeField, FormerlySerializedAs("first")] TrophyData _first;
      [SerializeField, FormerlySerializedAs("second")] TrophyData _second;
      [SerializeField, FormerlySerializedAs("third")] TrophyData _third;

      public TrophyData first => _first;
      public TrophyData second => _second;
      public TrophyData third => _third;
      
      /// <summary>
      /// Place 2 yields some(_second); place 0 or 4 yields none, so callers must handle places
      /// beyond the podium.
      /// </summary>
      public Option<TrophyData> trophyByPlace(FinishPlace place) {
        switch (place.place) {
          case 1: return F.some(_first);
          case 2: return F.some(_second);
          case 3: return F.some(_third);
          default: return F.none<TrophyData>();
        }
      }
    }
    
    [Serializable]
    public struct TrophyData {
      [SerializeField, FormerlySerializedAs("trophySprite")] Sprite _trophySprite;
      [SerializeField, FormerlySerializedAs("multiplierSprite")] Sprite _multiplierSprite;
      [SerializeField, FormerlySerializedAs("multiplier")] int _multiplier;

      public Sprite trophySprite => _trophySprite;
      public Sprite multiplierSprite => _multiplierSprite;

      public int multiplier => _multiplier;
    }

    public DOTweenAnimation placeMultiplierAnimation;
    public DOTweenAnimation placeTextAnimation;
    public DOTweenAnimation amountAnimation;
    public Text placeText;
    public Image placeMultiplierImage;
    public DOTweenPath trophyMultiplierParticles;
    public ParticleSystem finishMultiplierParticle;
    public Transform[] trophyParticlePositions;
    public Transform wonButtons;
    public Image background;
    
    [SerializeField, FormerlySerializedAs("trophies")] Trophies _trophies;
    public Trophies trophies => _trophies;
    
    /// <summary>
    /// The first-place multiplier serves as the shared denominator for the other places'
    /// multipliers.
    /// </summary>
    public int denominator => trophies.first.multiplier;
  }
}
