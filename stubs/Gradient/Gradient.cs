// Stand-in for the "Gradient" UI mesh effect (a community script, global namespace): it holds the
// colours of its top and bottom edges; no mesh is coloured.
using UnityEngine;
using UnityEngine.UI;

public class Gradient : BaseMeshEffect {
  public Color32 topColor = Color.white;
  public Color32 bottomColor = Color.black;
}
