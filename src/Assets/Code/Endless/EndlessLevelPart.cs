using UnityEngine;

namespace Assets.Code.Endless {
  /// <summary>
  /// A piece of a level's track. The track lays its pieces one after another: each one's pivot
  /// goes on the end of the piece before it.
  /// </summary>
  public class EndlessLevelPart : MonoBehaviour {
    /// <summary>Where the car is put to start driving on this piece, e.g. after a revive.</summary>
    public Transform playerStartPos;
    /// <summary>Where the next piece begins.</summary>
    public Transform end;
  }
}
