/*
 * Stores, reads and erases a cached config through ICachedBlob. A config is serialized and base64
 * encoded on store, and decoded and deserialized on read. A read that fails at any step erases the
 * blob so the next read starts clean. Write and delete failures are only logged.
 */
using com.beltelor.TLPLib.caching;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;
using System;
using System.IO;

namespace com.beltelor.ObroVia.Configuration {
  public static class TLPConfigCache {
    /// <summary>
    /// Joins the version value, product short name and platform subname with underscores, giving
    /// each version a separate file per product and platform.
    /// </summary>
    public static string cacheFileNameFor(CfgVer cfgVer) =>
      $"{cfgVer.value}_{GeneratedBuildInfo.productShortName}_{Platform.subname}_.json";

    public static void store(this ICachedBlob<string> blob, ConfigJsonWithSource cfgSrc, ILog log) {
      blob.store(cfgSrc.serialize.toBase64()).voidFold(
        _ => {
          if (log.isInfo()) log.info($"Fetched config cached to {blob}");
        },
        e => {
          var ioExceptionOpt = F.opt(e as IOException);
          // Warns only for an IOException whose message lacks "Disk full."; other exception types
          // and full disks are dropped silently.
          if (
            ioExceptionOpt.exists(ioException => !ioException.Message.Contains("Disk full.")) &&
            log.isWarn()
          )
            log.warn($"Can't cache fetched config to {blob}: {e}");
        }
      );
    }

    public static Option<ConfigJsonWithSource> read(this ICachedBlob<string> blob, ILog log) {
      // The body runs at most once because it returns inside the loop; an empty read result falls
      // through to none.
      foreach (var res in blob.read()) {
        var either = res.toEither
          .mapLeft(e => $"Reading file failed: {e}")
          .mapRight(cachedBase64 => cachedBase64.fromBase64())
          .flatMapRight(
            s => ConfigJsonWithSource.deserialize(s).toEither.mapLeft(e => e.ToString())
          );

        foreach (var left in either.leftValue) {
          if (log.isInfo()) // Cache is cache so we make corrupt cache a fact of life.
            log.info(
              $"Reading cached config from {blob} failed, will erase. " +
              $"Error was: {left}"
            );
          delete(blob, log);
        }

        // After a failed decode the blob has been deleted and this is none.
        return either.rightValue;
      }
      return F.none<ConfigJsonWithSource>();
    }

    public static void delete(ICachedBlob blob, ILog log) {
      foreach (var exception in blob.clear().exception) {
        if (log.isInfo())
          log.info(
            $"Deleting corrupt cached config from {blob} failed. Error was: {exception}"
          );
      }
    }
  }
}
