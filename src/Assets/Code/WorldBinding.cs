using System;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  /// <summary>
  /// A world's data as set up in its prefab: its name (prefix), levels and their scenes, the cars
  /// that drive there, its store listing and price, its achievements and how its button looks.
  /// </summary>
  public class WorldBinding : MonoBehaviour {
    public enum AchievementType { BACKFLIPS, FRONTFLIPS, STAR, TIME }

    /// <summary>A level's goal: so many flips, a star found, or a time in seconds to beat.</summary>
    [Serializable]
    public class Achievement {
      public AchievementType type;
      public int value;

      /// <summary>The goal as the player reads it, e.g. "3 Backflips" or "Finish in 1:15".</summary>
      public string description() => type switch {
        AchievementType.BACKFLIPS => $"{value} Backflips",
        AchievementType.FRONTFLIPS => $"{value} Frontflips",
        AchievementType.STAR => "Find the star",
        _ => $"Finish in {LevelFinishedScreenAdvanced.timeFormat(value, false)}"
      };

      public override string ToString() => $"{type} {value}";
    }

    [Serializable]
    public class LevelAchievements {
      public Achievement achievement1 = new Achievement(), achievement2 = new Achievement();

      public override string ToString() => $"[{achievement1}, {achievement2}]";
    }

    /// <summary>A background: a sprite, or a prefab made behind the screens when no sprite is set.</summary>
    [Serializable]
    public class SpriteOrPrefab {
      public Sprite sprite;
      public GameObject prefab;

      public Either<Sprite, GameObject> value =>
        sprite ? Either<Sprite, GameObject>.Left(sprite) : Either<Sprite, GameObject>.Right(prefab);
    }

    /// <summary>How the text of the world's button looks.</summary>
    [Serializable]
    public class TextStyle {
      public Color color = Color.white;

      public void applyStyle(Text text) => text.color = color;
    }

    /// <summary>The world's name; prefs of the world and its levels are kept under it.</summary>
    public string prefix;
    /// <summary>Open without being bought or won, as the first world is.</summary>
    public bool alwaysUnlocked;
    public int numberOfLevels = 6;
    /// <summary>The scenes of the levels, in order; a missing one is named after the world and level.</summary>
    public string[] levelScenes;
    public bool advancedMode;
    public IAP iapData;
    /// <summary>The cars that come with the world.</summary>
    public CarSprites[] cars;
    /// <summary>The kinds of car that can drive in the world.</summary>
    public WorldCarType[] carSpriteTypes;
    /// <summary>One entry a level, in advanced worlds.</summary>
    public LevelAchievements[] levelAchievements;
    public TextStyle worldButtonTextStyle;
    public Color worldButtonLockEffectColor = Color.white;

    /// <summary>The world's own screens and the race controls of its version.</summary>
    public LevelSelectScreen levelSelectScreenPrefab;
    public CarSelectScreenBase carSelectScreenPrefab;
    public LevelFinishedScreenBase levelFinishedScreenPrefab;
    public Screens.PlayUI.PlayUI playUIPrefab;
    /// <summary>The car its races use, which the chosen car's sprites dress.</summary>
    public BaseCar carPhysics;
    /// <summary>The world's background, and the one of its endless race where that has its own.</summary>
    public SpriteOrPrefab backgroundEither, backgroundEitherEndless;
    public bool useEndlessBackgorund;
    /// <summary>The start screen's play button.</summary>
    public Sprite playIcon;
    /// <summary>The world's downward pull, set for its races.</summary>
    public float gravity = -9.81f;

    /// <summary>
    /// The race camera: its distance at rest, how much further it pulls back a unit of speed, its
    /// height over the car, how fast it follows and zooms, and how far it sees; the car's depth.
    /// </summary>
    public float initialCameraZoom = -20, cameraSpeedZoom = .2f, cameraY = 2,
      cameraMoveChangeSpeed = 5, cameraZoomChangeSpeed = 2, cameraFarClip = 1000, carZ;

    /// <summary>Names the level scenes that were not given.</summary>
    public void init() {
      var scenes = new string[numberOfLevels];
      for (var i = 0; i < numberOfLevels; i++)
        scenes[i] = i < levelScenes.Length && !string.IsNullOrEmpty(levelScenes[i]) ? levelScenes[i] : $"{prefix} {i + 1}";
      levelScenes = scenes;
    }

    public LevelAchievements getAchievements(LevelId level) => levelAchievements[level.value];
    public string getLevelLabel(LevelNumber levelNumber) => $"{prefix} {levelNumber.value}";
    public string getSceneName(LevelNumber levelNumber) => levelScenes[levelNumber.value - 1];
  }
}
