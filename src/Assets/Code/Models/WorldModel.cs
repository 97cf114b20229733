/*
 * Tracks one world's progress and unlock state and saves it in player prefs, under keys built from
 * the binding prefix or from level labels. The constructor builds the car skin models, loads the
 * stored progress, and links purchases and the permanent flag to unlockTemporary. levelCompleted
 * records each result and pushes anyLevelCompletedObs, which recomputes totalStars; totalStars in
 * turn decides which cars are unlocked. Timed unlocks are held as a Time.time deadline in
 * tempUnlockTime, set either from the stored end date or from a count of seconds.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Init;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  public class WorldModel {
    public readonly WorldBinding binding;
    public readonly ImmutableArray<CarsSkinModel> carsSkinModels;
    public readonly ImmutableArray<CarsSkinModel> currentWorldCarsSkinModels; 
    public readonly RxRef<int> levelsCompleted;
    /// <summary>
    /// Stored flag; setting it to true calls unlockTemporary through the constructor's
    /// subscription.
    /// </summary>
    private readonly RxRef<bool> permanentlyUnlocked;
    /// <summary>
    /// Wall-clock end of a timed unlock; refreshTimed turns it into tempUnlockTime.
    /// </summary>
    private readonly PrefVal<DateTime> unlockedEndDate;
    
    public IRxVal<bool> isUnlocked { get { return _isUnlocked; } }
    /// <summary>
    /// In this class only unlockTemporary writes this, and it always writes true.
    /// </summary>
    private IRxRef<bool> _isUnlocked = new RxRef<bool>(false);

    public readonly IPrefStoredPurchase purchaseInfo;
    public readonly bool isAdvanced;
    public readonly IOnLevelLoad[] onLoadCallbacks;
    public readonly LORVARELAnalytics analytics;
    public readonly uint worldNr;
    private readonly System.Collections.Generic.List<PrefVal<int>> timesPlayed = 
            new System.Collections.Generic.List<PrefVal<int>>();
    private readonly System.Collections.Generic.List<PrefVal<float>> bestTimes =
            new System.Collections.Generic.List<PrefVal<float>>();
    public readonly Subject<Unit> anyLevelCompletedObs = new Subject<Unit>();
    /// <summary>
    /// Deadline measured in Time.time seconds. It starts at 0 and is rebuilt from unlockedEndDate
    /// by refreshTimed.
    /// </summary>
    public double tempUnlockTime { get; private set; }

    public bool isUnlockedTimed {
      get { return tempUnlockTime >= Time.time; }
    }

    public string name {
      get { return binding.prefix; }
    }

    public override string ToString() {
      return string.Format("World[{0}]", name);
    }

    private readonly System.Collections.Generic.List<PrefVal<int>> achievements =
            new System.Collections.Generic.List<PrefVal<int>>();
    public readonly RxRef<int> totalStars = new RxRef<int>(0);

    public WorldModel(
      IPrefStoredPurchaseProvider iab, WorldBinding binding, 
      ImmutableArray<CarsSkinModel> cModels,
      LORVARELAnalytics analytics, uint worldNr)
    {
      this.analytics = analytics;
      this.worldNr = worldNr;
      binding.init();
      // Keeps only the shared skin models whose types overlap at least one of the binding's car
      // sprite types.
      carsSkinModels = cModels.RemoveAll(c => !binding.carSpriteTypes.Intersect(c.types).Any());
      { // Create world specific cars present at the moment.
        // alreadyCreated counts every car in binding.cars, including the ones skipped below, so
        // the price tier comes from the car's position in the list. The first car is unlocked
        // temporarily, the second ends at RoundToInt(20 * 1.15) = 23, the third at 115 and the
        // fourth at 1150. Cars after that keep their default price scaled by 1.15.
        var alreadyCreated = 0;
        foreach (var carSprite in binding.cars) {
          alreadyCreated++;
          if (carsSkinModels.Any(c => c.prefab == carSprite)) continue;
          var model = CarsSkinModel.a(iab, carSprite);
          carsSkinModels = carsSkinModels.Add(model);
          if(alreadyCreated == 1) model.unlockTemporary();
          if(alreadyCreated == 2) model.price = 20;
          if(alreadyCreated == 3) model.price = 100;
          if(alreadyCreated == 4) model.price = 1000;
          model.price = Mathf.RoundToInt(model.price * 1.15f);
        }
        // Built by calling CarsSkinModel.a for every car in binding.cars, including cars already
        // matched by the filtered list above.
        currentWorldCarsSkinModels = binding.cars.Select(car => CarsSkinModel.a(iab, car)).ToImmutableArray();
      }
      onLoadCallbacks = binding.GetComponents<IOnLevelLoad>();
      this.binding = binding;
      isAdvanced = binding.advancedMode;

      levelsCompleted = PrefVal.player.integer("completed|" + binding.prefix, 0, forceInsert: true).toRxRef();
      permanentlyUnlocked = PrefVal.player.boolean("permanent|" + binding.prefix, false, true).toRxRef();
      unlockedEndDate = PrefVal.player.dateTime("time|" + binding.prefix, new DateTime(2000, 1, 1), forceInsert: true);


      // Achievement prefs exist only in advanced worlds, so every read of achievements below is
      // guarded by isAdvanced.
      for (var i = 0; i < binding.numberOfLevels; i++) {
        var level = getLevelLabel((LevelNumber) new LevelId(i));
        timesPlayed.Add(
          PrefVal.player.integer("times|" + level, 0, forceInsert: true)
        );
        bestTimes.Add(
          PrefVal.player.flt("best-time|" + level, -1f, forceInsert: true)
        );
        if (isAdvanced) {
          achievements.Add(
            PrefVal.player.integer("achievments|" + level, 0, forceInsert: true)
          );
        }
      }
      purchaseInfo = iab.getPurchase(binding.iapData.skuForPlatform(Application.platform));
      purchaseInfo.everBeenPurchased.subscribe(purchased => { if (purchased) unlockTemporary(); });
      permanentlyUnlocked.subscribe(unlocked => { if (unlocked) unlockTemporary(); });
      // Restores the timed deadline from the stored end date and sets totalStars from stored
      // progress. After this, stars are recomputed through anyLevelCompletedObs.
      refreshTimed();
      refreshStars();
      anyLevelCompletedObs.subscribe(_ => refreshStars());
    }

    private static int one(bool val) {
      return val ? 1 : 0;
    }

    private void refreshStars() {
      var stars = 0;
      // Each level adds up to four stars: one for being completed and one for each achievement
      // bit. For example, a non-advanced world with 3 of 6 levels completed scores 3.
      for (var levelId = 0; levelId < binding.numberOfLevels; levelId++) {
        stars += getCompletedAchievements(new LevelId(levelId)).mapVal(t => 
          one(t._1) + one(t._2) + one(t._3) + one(t._4)
        );
      }
      totalStars.value = stars;
    }

    public void unlockTemporary() {
      _isUnlocked.value = true;
    }

    public void unlockPermanently() {
      permanentlyUnlocked.value = true;
    }

    public void levelStarted(LevelId level) {
      timesPlayed[level.value].value++;
      if (isAdvanced) {
        var levelAchievements = binding.getAchievements(level);
        if (Log.isDebug) Log.rdebug(string.Format("Achievements for level {0}: {1}", level, levelAchievements));
      }
    }

    private void newLevelCompleted(LevelNumber levelNumber) {
    }

    public Option<AdvancedLevelResult> levelCompleted(LevelNumber levelNumber, LevelCompletedData data) {
      // levelNumber is one-based. With 2 levels completed, level 3 is first-time and in order,
      // level 4 is first-time but out of order, and level 2 is neither.
      var firstTime = levelNumber.value > levelsCompleted.value;
      var inOrder = levelNumber.value == levelsCompleted.value + 1;
      var newLvlCompleted = data.won && firstTime;

      // The play count is reported only for a first-time win. It is read at index levelNumber - 1
      // because timesPlayed is zero-based.
      analytics.report(new Init.AE_LevelFinished(getLevelLabel(levelNumber), data.won, data.averageFPS, newLvlCompleted ? timesPlayed[levelNumber.value - 1].value.some() : Option<int>.None), false);
      // When level 6 is reached for the first time and in order, progress is saved and the
      // world-completed event is reported.
      if (levelNumber.value == 6) {
        if (firstTime && inOrder) {
          levelsCompleted.value = levelNumber.value;
          analytics.report(new AE_WorldCompleted(worldNr.ToString()), false);
          newLevelCompleted(levelNumber);
        }
      }

      Option<AdvancedLevelResult> result = F.none<AdvancedLevelResult>();
      if (data.won) {
        if (newLvlCompleted) {
          // A first-time win raises levelsCompleted to this level even when it is out of order,
          // for example straight from 2 to 4.
          levelsCompleted.value = levelNumber.value;
          newLevelCompleted(levelNumber);
        }
        var levelId = (LevelId) levelNumber;
        var bestTimeV = bestTimes[levelId.value];
        var personalBest = false;
        // A negative stored time means there is no best time yet, so the first win always counts
        // as a personal best.
        if (bestTimeV.value < 0 || data.time < bestTimeV.value) {
          bestTimeV.value = data.time;
          personalBest = true;
        }

        if (isAdvanced) {
          var achV = achievements[levelId.value];
          var levelAchievements = binding.getAchievements(levelId);
          // Achievements are packed using masks 1, 2 and 4. Each new bit is OR-ed with the stored
          // one, so an earned achievement is never cleared.
          var achievementValues = new System.Collections.Specialized.BitVector32(achV.value);
          var ach1V = achievementValues[1];
          var ach2V = achievementValues[2];
          var ach3V = achievementValues[4];
          var ach1C = data.checkAchievement(levelAchievements.achievement1);
          var ach2C = data.checkAchievement(levelAchievements.achievement2);
          var ach3C = data.advanced.get.perfectRun;

          achievementValues[1] = ach1V || ach1C;
          achievementValues[2] = ach2V || ach2C;
          achievementValues[4] = ach3V || ach3C;

          achV.value = achievementValues.Data;
          // The first star is always GOT_NOW because this code runs only on a win. The other stars
          // compare the stored result with the current one for each achievement.
          result = new AdvancedLevelResult(
            AdvancedLevelResult.StarState.GOT_NOW,
            AdvancedLevelResult.calcStarState(ach1V, ach1C),
            AdvancedLevelResult.calcStarState(ach2V, ach2C),
            AdvancedLevelResult.calcStarState(ach3V, ach3C),
            personalBest
          ).some();
        }
        // Pushed on every win, which makes refreshStars recompute totalStars.
        anyLevelCompletedObs.push(F.unit);
      }
      // Holds a value only for a won level in an advanced world; otherwise it is none.
      return result;
    }

    public Tpl<bool, bool, bool, bool> getCompletedAchievements(LevelId levelId) {

      // levelDone is true for zero-based ids below levelsCompleted. Non-advanced worlds report
      // every achievement as false.
      var levelDone = levelId.value + 1 <= levelsCompleted.value;
      var ach1 = false;
      var ach2 = false;
      var ach3 = false;
      if (isAdvanced) {
        var achV = achievements[levelId.value];
        var achievementValues = new System.Collections.Specialized.BitVector32(achV.value);
        ach1 = achievementValues[1];
        ach2 = achievementValues[2];
        ach3 = achievementValues[4];
      }
      return F.t(levelDone, ach1, ach2, ach3);
    }

    public bool canPlayLevel(LevelId levelId) {
      // With 0 levels completed only id 0 is playable. In world 1, id 5 is also always playable.
      return  levelId.value <= levelsCompleted.value || (isFirstWorld && levelId.value == 5);
    }

    private bool isFirstWorld {
      get { return worldNr == 1; }
    }

    public string getLevelLabel(LevelNumber levelNumber) {
      return binding.getLevelLabel(levelNumber);
    }

    public string getSceneName(LevelNumber levelNumber) {
      return binding.getSceneName(levelNumber);
    }

    public ImmutableArray<CarsSkinModel> getSortedCarsSkinModels() {
      // false sorts before true, so unlocked cars come first. LINQ's OrderBy is stable, so each
      // group keeps its original order.
      return carsSkinModels.OrderBy(c => !c.isUnlocked.value).ToImmutableArray();
    }

    public void unlockTimed(double seconds) {
      // Keeps the later deadline, so a shorter grant never cuts an existing one. For example, at
      // Time.time 100 with 3600 seconds the deadline becomes 3700.
      tempUnlockTime = Math.Max(tempUnlockTime, Time.time + seconds);
      
    }

    public void unlockTimed(DateTime date) {
      var prevDate = unlockedEndDate.value;
      // Only a later end date is saved, but refreshTimed recomputes the deadline in either case.
      if (prevDate < date) unlockedEndDate.value = date;
      refreshTimed();
    }

    private void refreshTimed() {
      // A past end date gives a negative count of seconds, which Math.Max in unlockTimed ignores
      // when the current deadline is later.
      unlockTimed((unlockedEndDate.value - DateTime.Now).TotalSeconds);
    }

    public bool isCarUnlocked(CarSprites car) {
      // Cars without a CarUnlockCondition need 0 stars, so they are always unlocked.
      return totalStars.value >= carRequiredStars(car);
    }

    public int carRequiredStars(CarSprites car) {
      var unlockCondition = car.GetComponent<CarUnlockCondition>();
      if (unlockCondition) {
        return unlockCondition.starCount;
      }
      else {
        return 0;
      }
    }

    public float bestTime(LevelId levelId) {
      return bestTimes[levelId.value].value;
    }

    public static int countLevelsCompleted(ImmutableArray<WorldModel> wmodels) {
      return wmodels.Sum(worldModel => worldModel.levelsCompleted.value);
    }
  }
}
