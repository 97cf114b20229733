/*
 * Tests how TLPConfigCache keeps a fetched config in a persistent blob named for its config
 * version and reads it back. Each test starts from empty blobs for fkrs-3 and fkrs-2, because the
 * data folder is shared by the whole test run. A read gives none when the blob for the asked
 * version is empty or holds text it cannot read, and in the unreadable case it also clears the
 * blob.
 */
using System;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.caching;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using Xunit;

namespace Game.Tests {
  public class ConfigCacheTests : EngineTest {
    static readonly CfgVer version = new CfgVer("fkrs-3");

    /// <summary>
    /// The blob name joins 'game-' with the cache file name for the version, so each version has a
    /// blob of its own.
    /// </summary>
    static ICachedBlob<string> blobFor(CfgVer cfgVer) =>
      PersistentDataCache.stringInstance.get.blobFor($"game-{TLPConfigCache.cacheFileNameFor(cfgVer)}");

    /// <summary>
    /// A property, so each use builds a new value; the read-back comparison holds only because the
    /// type compares by value.
    /// </summary>
    static ConfigJsonWithSource fetched => new ConfigJsonWithSource(
      "{\n  \"tilt-buttons-enabled\": true\n}", version,
      new Config.Urls(new Uri("http://config.test/configs.json?version=fkrs-3"), new Uri("http://config.test/configs.json"))
    );

    public ConfigCacheTests() {
      blobFor(version).clear();
      blobFor(new CfgVer("fkrs-2")).clear();
    }

    [Fact]
    public void aFetchedConfigIsStoredAndReadBack() {
      TLPConfigCache.store(blobFor(version), fetched, Log.defaultLogger);

      Assert.Equal(F.some(fetched), TLPConfigCache.read(blobFor(version), Log.defaultLogger));
    }

    [Fact]
    public void aConfigCachedForAnOlderVersionOrNoneIsNotUsed() {
      // Stored under fkrs-2 and read under fkrs-3: the blobs are separate, so the current version
      // finds nothing.
      TLPConfigCache.store(blobFor(new CfgVer("fkrs-2")), fetched, Log.defaultLogger);

      Assert.Equal(F.none<ConfigJsonWithSource>(), TLPConfigCache.read(blobFor(version), Log.defaultLogger));
    }

    [Fact]
    public void aCorruptCacheIsNotUsedAndIsErased() {
      blobFor(version).store("not a cached config");

      Assert.Equal(F.none<ConfigJsonWithSource>(), TLPConfigCache.read(blobFor(version), Log.defaultLogger));
      Assert.False(blobFor(version).cached);
    }
  }
}
