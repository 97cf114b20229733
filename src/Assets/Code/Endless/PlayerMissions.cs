/*
 * Chooses and persists the player's current endless-mode mission. currentMission returns the
 * stored mission if there is one. Otherwise it first walks the ordered funnel list, advancing a
 * persisted counter past each entry it examines, then falls back to a random enabled mission and
 * stores the result. resetMission records the finished mission's type and clears the stored
 * mission, and the random picker avoids that type when other types are available. init supplies
 * the world names used to build level descriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Endless {
  [Serializable]
  public class PlayerMissions {
    // Configure
    [SerializeField] private MissionDataEditor[] missionFunnel;
    [SerializeField] private MissionDataEditor[] missions;

    /// <summary>
    /// Indexed by worldNr - 1 in getAddedDescription.
    /// </summary>
    private string[] worldNames;

    [Inspect]
    private void printMissions() {
      Debug.Log(missions.Select(m => m.ToString()).mkString("\n"));
    }

    #region UI Binding

    public void init(string[] worldNames) {
      this.worldNames = worldNames;
    }

    #endregion

    #region States

    [Serializable]
    public struct WorldLevelId : IComparable<WorldLevelId>, IEquatable<WorldLevelId> {
      public uint worldNr;
      public uint levelNr;

      public WorldLevelId(uint worldNr, uint levelNr) {
        this.levelNr = levelNr;
        this.worldNr = worldNr;
      }

      /// <summary>
      /// Turns a zero-based level index into the one-based levelNr stored here: index 0 of world 2
      /// becomes 2-1.
      /// </summary>
      public static WorldLevelId convertNrToWorldLevelId(uint worldNr, uint levelId) {
        return new WorldLevelId(worldNr, levelId + 1);
      }

      #region Serialization

      /// <summary>
      /// Produces eight bytes, worldNr then levelNr, four each in BitConverter's byte order;
      /// deserialize reads them back from offsets 0 and 4.
      /// </summary>
      public byte[] serialize() =>
        BitConverter.GetBytes(worldNr).concat(BitConverter.GetBytes(levelNr));

      /// <summary>
      /// An array shorter than eight bytes makes ToUInt32 throw, which doTry turns into a failed
      /// Try.
      /// </summary>
      public static Try<WorldLevelId> deserialize(byte[] bytes) =>
        F.doTry(() =>
          new WorldLevelId(BitConverter.ToUInt32(bytes, 0),
            BitConverter.ToUInt32(bytes, 4))
        );

      #endregion

      #region Base overrides and equality

      public bool Equals(WorldLevelId other) {
        return worldNr == other.worldNr && levelNr == other.levelNr;
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is WorldLevelId && Equals((WorldLevelId) obj);
      }

      public override int GetHashCode() {
        unchecked {
          return ((int) worldNr * 397) ^ (int) levelNr;
        }
      }

      #endregion

      #region Comparison

      public int CompareTo(WorldLevelId other) {
        var i = worldNr.CompareTo(other.worldNr);
        return i == 0 ? levelNr.CompareTo(other.levelNr) : i;
      }

      public static bool operator <(WorldLevelId lhs, WorldLevelId rhs) {
        return lhs.CompareTo(rhs) < 0;
      }

      public static bool operator >(WorldLevelId lhs, WorldLevelId rhs) {
        return lhs.CompareTo(rhs) > 0;
      }

      public static bool operator <=(WorldLevelId lhs, WorldLevelId rhs) {
        return lhs.CompareTo(rhs) <= 0;
      }

      public static bool operator >=(WorldLevelId lhs, WorldLevelId rhs) {
        return lhs.CompareTo(rhs) >= 0;
      }

      public static bool operator ==(WorldLevelId lhs, WorldLevelId rhs) {
        return lhs.CompareTo(rhs) == 0;
      }

      public static bool operator !=(WorldLevelId lhs, WorldLevelId rhs) {
        return lhs.CompareTo(rhs) != 0;
      }

      public override string ToString() {
        return String.Format("{0}-{1}", worldNr, levelNr);
      }

      #endregion
    }

    /// <summary>
    /// Stores the last finished mission type as its integer code, or -1 for none. On reading, a
    /// code is kept only if parsing succeeds and Enum.IsDefined accepts it.
    /// </summary>
    readonly LazyVal<PrefVal<Option<MissionType>>> _lastMissionType =
      F.lazy(() =>
        PrefVal.player.custom(
          "last_mission",
          F.none<MissionType>(),
          missionOpt => missionOpt.fold(-1, mission => (int) mission).ToString(),
          j => {
            var i = j.parseInt().rightValue;
            return F.some(i.flatMap(code =>
              Enum.IsDefined(typeof(MissionType), code) ? F.some<MissionType>((MissionType) code) : F.none<MissionType>()));
          }));

    private PrefVal<Option<MissionType>> lastMissionType {
      get { return _lastMissionType.get; }
    }

    /// <summary>
    /// A mission is stored as base64 of its serialized bytes. None serializes to an empty sequence,
    /// which reads back as none. A failed deserialize gives the reader no value.
    /// </summary>
    readonly LazyVal<PrefVal<Option<MissionDataWithDesc>>> _currentMission =
      F.lazy(() =>
        PrefVal.player.base64(
          "current_mission", F.none<MissionDataWithDesc>(),
          opt => opt.fold((IEnumerable<byte[]>) ImmutableList<byte[]>.Empty, d => d.serialize()),
          bytes =>
            bytes.isEmpty() ? F.some(F.none<MissionDataWithDesc>()) :
            MissionDataWithDesc.deserialize(bytes).value.map(a => a.some())));

    /// <summary>
    /// Picks only when nothing is stored, so repeated calls return the same mission until
    /// resetMission. If both pickers find nothing, none is stored and the next call tries again.
    /// </summary>
    public Option<MissionDataWithDesc> currentMission(WorldLevelId topLevelUnlocked) {
      if (_currentMission.get.value.isEmpty) {
        var mission = nextFunnelMission(topLevelUnlocked).orElse(() => randomMission(topLevelUnlocked));
        if (Log.isInfo) Log.info("_currentMission.value " +_currentMission.get.value + " , mission " + mission);
        _currentMission.get.value = mission;
      }

      return _currentMission.get.value;
    }

    private Option<MissionDataWithDesc> nextFunnelMission(WorldLevelId topLevelUnlocked) {
      // The persisted counter is incremented before each entry is checked, so skipped funnel
      // entries are used up for good.
      while (missionFunnel.Length > DrasatorPrefs.instance.missionFunnelMissionsCompleted.value) {
        var funnelMission = missionFunnel[DrasatorPrefs.instance.missionFunnelMissionsCompleted.value];
        DrasatorPrefs.instance.missionFunnelMissionsCompleted.value++;

        if (!funnelMission.data.inBounds(topLevelUnlocked))
          continue;

        // Such an entry applies only in world 1 when levelNr equals the incremented counter, its
        // one-based position: the third entry needs top level 1-3.
        if (funnelMission.data.type == MissionType.CompleteHighestLevel) {
          if (topLevelUnlocked.worldNr != 1)
            continue;
          if (topLevelUnlocked.levelNr !=
              DrasatorPrefs.instance.missionFunnelMissionsCompleted.value)
            continue;
        }

        return missionDataWithDesc(topLevelUnlocked, funnelMission).some();
      }
      return F.none<MissionDataWithDesc>();
    }

    private Option<MissionDataWithDesc> randomMission(WorldLevelId topLevelUnlocked) {
      // Keeps enabled, in-bounds missions whose missionLevel, if set, is at most the top level
      // unlocked. It drops CompleteHighestLevel when the top level's levelNr is 6.
      var availableMissions =
        missions.Where(
          mission => mission.isEnabled &&
                     mission.data.inBounds(topLevelUnlocked) &&
                     !(mission.data.type == MissionType.CompleteHighestLevel && topLevelUnlocked.levelNr == 6) &&
                     mission.data.missionLevel.fold(true, lvl => topLevelUnlocked >= lvl)
          ).ToList();

      // A type is drawn first and then a mission of that type, so each type is equally likely
      // whatever its mission count. With several types, the last finished type is removed; the
      // foreach over the Option runs at most once.
      var missionTypes = availableMissions.Select(m => m.data.type).Distinct().mapVal(types => {
        if (types.Count() > 1) {
          foreach (var type in lastMissionType.value) {
            return types.ToList().Where(t => t != type);
          }
        }
        return types;
      });

      // If no mission passed the filter the array is empty, the draw is empty and the method
      // returns none.
      var missionType = missionTypes.ToArray().random();

      foreach (var type in missionType) {
        var missionsOfType = availableMissions.Where(m => m.data.type == type).ToArray();
        var rndItem = missionsOfType.random();
        return rndItem.map(rnd => missionDataWithDesc(topLevelUnlocked, rnd));
      }

      return F.none<MissionDataWithDesc>();
    }

    /// <summary>
    /// CompleteHighestLevel describes the top level unlocked; other types describe their own
    /// missionLevel, or stay empty when it is unset.
    /// </summary>
    private MissionDataWithDesc missionDataWithDesc(WorldLevelId topLevelUnlocked, MissionDataEditor mission) {
      var missionDescription = "";

      if (mission.data.type == MissionType.CompleteHighestLevel)
        missionDescription = getAddedDescription(topLevelUnlocked);
      else {
        foreach (var missionLvl in mission.data.missionLevel)
          missionDescription = getAddedDescription(missionLvl);
      }

      return new MissionDataWithDesc(mission, missionDescription);
    }

    /// <summary>
    /// Saves the finished mission's type for the next random pick before clearing, so
    /// currentMission chooses anew.
    /// </summary>
    public void resetMission() {
      foreach (var mission in _currentMission.get.value) {
        lastMissionType.value = F.some(mission.data.type);
      }

      _currentMission.get.value = F.none<MissionDataWithDesc>();
    }

    /// <summary>
    /// worldNames is zero-based while worldNr is one-based: 2-4 with names {"A","B"} gives " B
    /// Level 4", and an index get cannot resolve gives "".
    /// </summary>
    private string getAddedDescription(WorldLevelId levelId) {
      foreach (var worldName in worldNames.get((int) levelId.worldNr - 1)) {
        return String.Format(" {0} Level {1}", worldName, levelId.levelNr);
      }
      return "";
    }
    #endregion
  }
}
