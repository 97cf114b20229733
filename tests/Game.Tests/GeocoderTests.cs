/*
 * Tests Geocoder.geocode against a LocalHttpServer that gives one status and body, with a
 * ten-second timeout, stepping frames until the future completes. A quoted, comma-separated reply
 * becomes a service result; a body it cannot read gives GeocodingInvalidContent with that text; a
 * failed status gives GeocodingWWWError.
 */
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.Services;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Xunit;

namespace Game.Tests {
  public class GeocoderTests : EngineTest {
    static Either<GeocodingError, GeocoderServiceResult> geocode(int status, string reply) {
      // The server is closed when the using block ends, after the result has been taken.
      using (var server = new LocalHttpServer(status, reply)) {
        var future = Geocoder.geocode(server.url, Duration.fromSeconds(10));
        runUntil(() => future.isCompleted);
        return future.value.get;
      }
    }

    [Fact]
    public void aReplyBecomesAGeocodeResult() {
      // The second quoted field, the country, is read back in lower case, and the seventh is the
      // zip code.
      var result = geocode(200, "\"203.0.113.7\",\"US\",\"CA\",\"California\",\"Los Angeles\",\"x\",\"90210\"")
        .rightValue.get.toGeocodeResult;

      Assert.Equal(GeocodeResult.Source.Service, result.source);
      Assert.Equal("us", result.countryCode);
      Assert.Equal(F.some("90210"), result.zipCode.value);
    }

    [Fact]
    public void aMalformedReplyGivesInvalidContent() {
      var error = geocode(200, "no geocoding here").leftValue.get;

      Assert.Equal("no geocoding here", Assert.IsType<GeocodingInvalidContent>(error).text);
    }

    [Fact]
    public void anHttpErrorGivesTheRequestError() {
      // A 500 status with an empty body is reported as a request failure, not as bad content.
      var error = geocode(500, "").leftValue.get;

      Assert.IsType<GeocodingWWWError>(error);
    }
  }
}
