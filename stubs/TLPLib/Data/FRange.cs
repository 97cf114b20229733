// Replacement of the maker's utility library (com.beltelor.TLPLib): a range of floats.
namespace com.beltelor.TLPLib.Data {
  public struct FRange {
    public readonly float from, to;

    public FRange(float from, float to) {
      this.from = from;
      this.to = to;
    }

    public override string ToString() => $"{nameof(FRange)}({from} to {to})";
  }
}
