/*
 * Immutable placement of a play button: right and top offsets plus a scale factor. Units and
 * anchoring are left to the code that reads it.
 */
namespace Assets.Code.Configuration {
  public struct PlayButtonPosNew {
    public readonly float right;
    public readonly float top;
    public readonly float scale;

    public PlayButtonPosNew(float right, float top, float scale) {
      this.right = right;
      this.top = top;
      this.scale = scale;
    }

    public override string ToString() 
      => $"{nameof(PlayButtonPosNew)}[{nameof(right)}: {right}, {nameof(top)}: {top}, {nameof(scale)}: {scale}, ]";
  }
}
