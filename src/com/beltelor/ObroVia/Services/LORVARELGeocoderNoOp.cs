/*
 * An ITLPGeocoder that does nothing: its country code future and every future returned by fetch
 * are never completed, so callers awaiting them get no result, and fetch only writes a debug line.
 */
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Services {
  public class LORVARELGeocoderNoOp : ITLPGeocoder {
    public static readonly LORVARELGeocoderNoOp instance = new LORVARELGeocoderNoOp();

    private LORVARELGeocoderNoOp() {}

    public Future<string> androidCountryCode { get; } = Future<string>.unfulfilled;

    public Future<Either<LORVARELGeocoder.Failure, WithUrl<GeocoderServiceResult>>> 
    fetch(Duration timeout, ILog log) {
      if (log.isDebug()) log.debug($"{nameof(LORVARELGeocoderNoOp)}#{nameof(fetch)}");
      return Future<Either<LORVARELGeocoder.Failure, WithUrl<GeocoderServiceResult>>>.unfulfilled;
    }
  }
}
