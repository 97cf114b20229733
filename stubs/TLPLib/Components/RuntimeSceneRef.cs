// Replacement of the maker's utility library (com.beltelor.TLPLib): a scene picked in the editor and
// kept by name, for loading at run time.
using System;

namespace com.beltelor.TLPLib.Components {
  [Serializable]
  public class RuntimeSceneRef {
    public string sceneName;
  }
}
