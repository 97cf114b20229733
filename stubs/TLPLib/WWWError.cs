// Replacement of the maker's utility library (com.beltelor.TLPLib): a web request that failed.
using UnityEngine;

namespace com.beltelor.TLPLib {
  public class WWWError {
    public readonly WWW www;

    public WWWError(WWW www) { this.www = www; }

    public override string ToString() => $"{nameof(WWWError)}[{www.url}: {www.error}]";
  }
}
