using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Code.Endless {
  /// <summary>
  /// A level's track, built of pieces (<see cref="EndlessLevelPart"/>) laid one after another: a
  /// normal race drives the fixed pieces of its level, the last of which holds the finish, and the
  /// endless one drives pieces picked at random, laid ahead of the car as it goes, while those
  /// far behind it are removed.
  /// </summary>
  public class EndlessLevel : MonoBehaviour, IMB_Update {
    public enum GameMode { Normal, Endless }

    /// <summary>The pieces of one normal level, in driving order.</summary>
    [Serializable]
    public class LevelParts {
      public EndlessLevelPart[] parts = new EndlessLevelPart[0];
    }

    public GameMode gameMode;
    /// <summary>The normal levels, by level index.</summary>
    [SerializeField] LevelParts[] levels = new LevelParts[0];
    /// <summary>The pieces the endless track picks from.</summary>
    [SerializeField] EndlessLevelPart[] endlessParts = new EndlessLevelPart[0];
    /// <summary>How many pieces the endless track keeps laid ahead of the one being driven.</summary>
    [SerializeField] int endlessPartsAhead = 2;
    /// <summary>How many driven pieces the endless track keeps behind the car.</summary>
    [SerializeField] int endlessPartsBehind = 1;

    readonly LinkedList<EndlessLevelPart> parts = new LinkedList<EndlessLevelPart>();
    BaseCar car;

    /// <summary>Where the car started; the race's distance is counted from here.</summary>
    public Vector3 playerStartPos { get; private set; }
    /// <summary>The piece the car drives on; null until the track is started.</summary>
    public LinkedListNode<EndlessLevelPart> currentDriving { get; private set; }

    /// <summary>Lays the pieces of the level with that index (0 for the first) under the car.</summary>
    public void startLevel(int levelIndex, BaseCar car) {
      gameMode = GameMode.Normal;
      start(car, levels[levelIndex].parts[0]);
      for (var i = 1; i < levels[levelIndex].parts.Length; i++) append(levels[levelIndex].parts[i]);
    }

    /// <summary>Lays the first random pieces of the endless track under the car.</summary>
    public void startEndless(BaseCar car) {
      gameMode = GameMode.Endless;
      start(car, randomPart());
      fillEndless();
    }

    public void Update() {
      if (!car || currentDriving == null) return;
      var x = car.body.position.x;
      var moved = false;
      // The car drives on a piece once it passed that piece's beginning.
      while (currentDriving.Next != null && x >= currentDriving.Next.Value.transform.position.x) {
        currentDriving = currentDriving.Next;
        moved = true;
      }
      if (moved && gameMode == GameMode.Endless) fillEndless();
    }

    /// <summary>
    /// Clears the track and lays the first piece so that its start position lies where the car
    /// is, which is where the race placed it.
    /// </summary>
    void start(BaseCar car, EndlessLevelPart first) {
      this.car = car;
      foreach (var part in parts) if (part) Destroy(part.gameObject);
      parts.Clear();

      var part0 = place(first, transform.position);
      var carPos = car.body.position;
      var startPos = part0.playerStartPos.position;
      part0.transform.position += new Vector3(carPos.x - startPos.x, carPos.y - startPos.y, 0);
      currentDriving = parts.AddLast(part0);
      playerStartPos = part0.playerStartPos.position;
    }

    void append(EndlessLevelPart prefab) {
      var end = parts.Last.Value.end.position;
      parts.AddLast(place(prefab, end));
    }

    /// <summary>A copy of the piece at the position, kept under the track's object.</summary>
    EndlessLevelPart place(EndlessLevelPart prefab, Vector3 position) {
      var part = Instantiate(prefab, position, Quaternion.identity);
      part.transform.SetParent(transform, true);
      return part;
    }

    /// <summary>Lays pieces up to endlessPartsAhead and removes those beyond endlessPartsBehind.</summary>
    void fillEndless() {
      var ahead = 0;
      for (var node = currentDriving.Next; node != null; node = node.Next) ahead++;
      for (; ahead < endlessPartsAhead; ahead++) append(randomPart());

      var behind = 0;
      for (var node = currentDriving.Previous; node != null; node = node.Previous) behind++;
      for (; behind > endlessPartsBehind; behind--) {
        var first = parts.First.Value;
        parts.RemoveFirst();
        if (first) Destroy(first.gameObject);
      }
    }

    EndlessLevelPart randomPart() => endlessParts[Random.Range(0, endlessParts.Length)];
  }
}
