// Replacement of the maker's utility library (com.beltelor.TLPLib): marks a collection field that
// the game's data must not leave empty; only the editor's checks read it.
using System;

namespace com.beltelor.TLPLib.validations {
  [AttributeUsage(AttributeTargets.Field)]
  public class NonEmptyAttribute : Attribute {}
}
