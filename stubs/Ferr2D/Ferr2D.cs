// Stand-in for the Ferr2D Terrain Tool plug-in (global namespace, as in Ferr2D 1.x): a path terrain
// keeps its path points in its Ferr2D_Path component. No mesh or collider is built: Build leaves the
// points as they are.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour {
  public List<Vector2> pathVerts = new List<Vector2>();
}

[RequireComponent(typeof(Ferr2D_Path))]
public class Ferr2DT_PathTerrain : MonoBehaviour {
  public bool createCollider = true;

  public Ferr2D_Path Path => GetComponent<Ferr2D_Path>();

  public void Build(bool aFullBuild) { }
}
