/*
 * Maps five lowercase trigger names to their enum values; any other string, including one that
 * differs only in case, gives none.
 */
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens.enums {
  public class MascotTriggers2 {
    public static Option<MascotTriggers> getEnumFromString(string name) {
      switch (name) {
        case "eyes" :
          return F.some(MascotTriggers.eyes);
        case "jump" :
          return F.some(MascotTriggers.jump);
        case "sad" :
          return F.some(MascotTriggers.sad);
        case "scale" :
          return F.some(MascotTriggers.scale);
        case "talk" :
          return F.some(MascotTriggers.talk);
        default:
          return F.none<MascotTriggers>();
      }
    }
  }
}
