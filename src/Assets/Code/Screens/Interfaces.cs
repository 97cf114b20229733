/*
 * Hooks for screen elements: init with a world model, advanced init with the advanced model, and a
 * per-tick update.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens {
  public interface IScreenElement { void init(WorldModel world); }
  public interface IAdvancedScreenElement { void initAdvanced(AdvancedGameModel world);  }

  public interface IScreenElementTick { void tick(); }
}
