/*
 * Checks a license-service reply: it fetches the reply, verifies its RSA signature with the given
 * public key, parses the signed payload and cross-checks its fields against the unsigned reply.
 * The result uses an inverted convention: a resolved `None` means the license passed, and
 * `Some(message)` carries the reason it did not. Every failure path, including a failed service
 * call, resolves the future this way rather than failing it. Parsing happens only after the
 * signature is accepted.
 */
using System;
using System.Text;
using com.beltelor.Cryptography;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

// ReSharper disable InconsistentNaming
namespace com.beltelor.ObroVia.Android {
  public static class LVLChecker {
    public static Future<Option<string>> check(
      Duration timeout, string base64PublicKey
    ) { return check(timeout, Convert.FromBase64String(base64PublicKey)); }

    public static Future<Option<string>> check(
      Duration timeout, byte[] publicKey
    ) {
      // Wraps a failure reason in an already-completed future, so callers only ever see `None`
      // (pass) or `Some(reason)`.
      Fn<string, Future<Option<string>>> failedFuture =
        msg => Future.successful(msg.some());
      return
        LVLService.check(timeout).flatMap(responseTry => responseTry.fold(
          response => {
            // The signature covers the exact UTF-8 bytes of `signedData`, so the payload must be
            // verified as received, before any parsing.
            var responseBytes = Encoding.UTF8.GetBytes(response.signedData);
            var signature = Convert.FromBase64String(response.signature);
            var valid = CryptUtil.VerifySignature_2048_Bit_PKCS1_v1_5(
              responseBytes, signature, publicKey
            );
            // Both a failed parse and a failed field check become `Some(message)`; only a field
            // check that returns `None` yields a passing `None`.
            return valid 
              ? ResponseData.parse(response.signedData).fold(
                  failedFuture, rd => 
                    check(response, rd).fold(() => Future.successful(Option<string>.None), failedFuture)
                )
              : failedFuture("Cannot validate server response!");
          },
          ex => failedFuture(ex.ToString())
        ));
    }

    /// <summary>
    /// Runs the checks in order and returns at the first mismatch. Fields must match between the
    /// unsigned reply and the signed payload, the user ID must be non-empty, and the response code
    /// must be 0.
    /// </summary>
    static Option<string> check(LVLService.Response response, ResponseData parsedData) {
      Fn<string, Option<string>> fail = prefix =>
        F.some(prefix + $": [response={response}] [parsed={parsedData}]");
      if (response.responseCode != parsedData.responseCode)
        return fail("Response codes don't match");
      if (response.nonce != parsedData.nonce)
        return fail("Nonce doesn't match");
      if (response.packageName != parsedData.packageName)
        return fail("Package name doesn't match");
      if (response.versionCode != parsedData.versionCode)
        return fail("Version code doesn't match");
      if (string.IsNullOrEmpty(parsedData.userId))
        return fail("User ID is empty");
      if (parsedData.responseCode != 0)
        return fail("Bad response code");

      return Option<string>.None;
    }

    struct ResponseData {
      public readonly int responseCode;
      public readonly long nonce;
      public readonly long timestamp;
      public readonly string packageName;
      public readonly string versionCode;
      public readonly string userId;
      public readonly string extra;

      public ResponseData(
        int responseCode, long nonce, long timestamp, string packageName, string versionCode,
        string userId, string extra
      ) {
        this.responseCode = responseCode;
        this.nonce = nonce;
        this.timestamp = timestamp;
        this.packageName = packageName;
        this.versionCode = versionCode;
        this.userId = userId;
        this.extra = extra;
      }

      public override string ToString() => 
        $"responseCode: {responseCode}, nonce: {nonce}, timestamp: {timestamp}, " +
        $"packageName: {packageName}, versionCode: {versionCode}, userId: {userId}, " +
        $"extra: {extra}";

      public static Either<string, ResponseData> parse(string signedData) {
        // Splits at the first colon only, so the extra part may contain colons. For example,
        // "0|7|pkg|5|uid|99:a:b" gives fields "0|7|pkg|5|uid|99" and extra "a:b"; with no colon,
        // extra is "".
        var parts = signedData.Split(new[] { ':' }, 2);
        var responseData = parts[0];
        var extraData = parts.get(1).getOrElse("");
        var kvs = responseData.Split(new[] { '|' });

        // Six or more pipe-separated fields are accepted; any beyond the sixth are ignored.
        if (kvs.Length < 6) return F.left<string, ResponseData>("Wrong number of fields.");

        var responseCodeE = kvs[0].parseInt();
        var nonceE = kvs[1].parseLong();
        var packageName = kvs[2];
        var versionCode = kvs[3];
        var userId = kvs[4];
        var timestampE = kvs[5].parseLong();

        // Chains the three numeric parses in order, so the first one that fails (response code,
        // then nonce, then timestamp) becomes the `Left` result.
        return responseCodeE.flatMapRight(responseCode => 
          nonceE.flatMapRight(nonce =>
            timestampE.mapRight(timestamp =>
              new ResponseData(
                responseCode, nonce, timestamp, packageName, versionCode, userId, extraData
              )
            )
          )
        );
      }
    }
  }
}
