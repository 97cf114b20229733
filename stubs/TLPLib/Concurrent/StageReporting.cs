// Replacement of the maker's utility library (com.beltelor.TLPLib): reports the start and the end of
// each stage of a longer piece of work, such as the game's start.
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Concurrent {
  public class StageReporting<Stage> {
    readonly Act<Stage> onStart, onFinish;

    public StageReporting(Act<Stage> onStart, Act<Stage> onFinish) {
      this.onStart = onStart;
      this.onFinish = onFinish;
    }

    public void start(Stage stage) => onStart(stage);
    public void finish(Stage stage) => onFinish(stage);
  }
}
