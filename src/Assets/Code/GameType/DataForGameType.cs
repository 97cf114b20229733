using System.Collections.Generic;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Sounds;
using Assets.Code.UI;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>
  /// The game's data, one asset a version of the game: its worlds and cars, what it sells, the
  /// shared menu prefabs and the music.
  /// </summary>
  public class DataForGameType : ScriptableObject {
    public WorldBinding[] worlds;
    public CarsGroup availableCars;
    public GameIAPs gameIAPs;
    public GamePrefabs gamePrefabs;
    public GreedyGameValues greedyGame;
    [SerializeField] LogoUIBinding _logoUiPrefab;
    public SoundInfo menuPreloop, menuLoop, jaltavanPromo;
    public ContinuousSoundInfo gameBackgroundMusic;

    /// <summary>The start screen's logo, where the version has its own.</summary>
    public Option<LogoUIBinding> logoUiPrefab => F.opt(_logoUiPrefab);

    /// <summary>Everything the game sells: the whole game, no ads, the worlds and the cars.</summary>
    public virtual IEnumerable<UnvalidatedIAP> allIAPs() =>
      new[] {
        new UnvalidatedIAP($"{nameof(DataForGameType)}.{nameof(gameIAPs)}.{nameof(gameIAPs.fullGame)}", gameIAPs.fullGame),
        new UnvalidatedIAP($"{nameof(DataForGameType)}.{nameof(gameIAPs)}.{nameof(gameIAPs.noAds)}", gameIAPs.noAds)
      }
      .Concat(worlds.Select(w => new UnvalidatedIAP($"{w.name}.{nameof(w.iapData)}", w.iapData)))
      .Concat(availableCars.carList.Select(c => new UnvalidatedIAP($"{c.name}.{nameof(c.iapData)}", c.iapData)));
  }
}
