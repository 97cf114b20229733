// Replacement of the maker's utility library (com.beltelor.TLPLib): timing of named, nested
// scopes of work.
namespace com.beltelor.TLPLib.Utilities {
  public interface ITiming {
    void openScope(string name);
    void closeScope();
    void scopeIteration();
  }

  public class TimingNoOp : ITiming {
    public static readonly ITiming instance = new TimingNoOp();
    TimingNoOp() { }

    public void openScope(string name) { }
    public void closeScope() { }
    public void scopeIteration() { }
  }
}
