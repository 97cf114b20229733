// Replacement of the maker's utility library (com.beltelor.TLPLib): interfaces naming the engine's
// messages, so a component's message methods are declared through them.
namespace com.beltelor.TLPLib.Components.Interfaces {
  public interface IMB_OnValidate { void OnValidate(); }
}
