using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Makes the points of a stretch of hills; the kind of hills is the subclass's.
  /// </summary>
  public abstract class HillGeneratorBase : MonoBehaviour {
    /// <summary>Replaces the points with those of the stretch from x = from to x = to, spacing apart.</summary>
    public abstract void generateSegment(List<Vector2> points, float from, float to, float spacing);
  }
}
