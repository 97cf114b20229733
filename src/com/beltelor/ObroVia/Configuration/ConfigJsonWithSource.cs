/*
 * Holds a config JSON text together with its config version and the fetch and report URLs it came
 * with, compares such values field by field, and turns them into newline-separated text and back.
 * The text form puts the version, fetch URL and report URL on one line each, with the JSON last so
 * it may itself contain newlines.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Configuration {
  public struct ConfigJsonWithSource : IEquatable<ConfigJsonWithSource> {
    public readonly string json;
    public readonly CfgVer version;
    public readonly Config.Urls urls;

    public ConfigJsonWithSource(string json, CfgVer version, Config.Urls urls) {
      this.json = json;
      this.urls = urls;
      this.version = version;
    }

    public override string ToString() => $"{nameof(ConfigJsonWithSource)}[{urls}, {version}, json={json}]";

    public bool Equals(ConfigJsonWithSource other) =>
      string.Equals(json, other.json) 
      && version.Equals(other.version) 
      && urls.Equals(other.urls);

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is ConfigJsonWithSource && Equals((ConfigJsonWithSource) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // A null json contributes 0, matching Equals, where string.Equals counts two nulls as
        // equal.
        int hashCode = json != null ? json.GetHashCode() : 0;
        hashCode = (hashCode*397) ^ version.GetHashCode();
        hashCode = (hashCode*397) ^ urls.GetHashCode();
        return hashCode;
      }
    }

    public static bool operator ==(ConfigJsonWithSource left, ConfigJsonWithSource right) { return left.Equals(right); }

    public static bool operator !=(ConfigJsonWithSource left, ConfigJsonWithSource right) { return !left.Equals(right); }

    public string serialize => 
      $"{version.value}\n" + 
      $"{urls.fetchUrl}\n" + 
      $"{urls.reportUrl}\n" +
      $"{json}";

    public static Try<ConfigJsonWithSource> deserialize(string s) => F.doTry(() => {
      // Limiting the split to four pieces keeps any newlines inside the JSON in the last piece;
      // input with fewer than three newlines makes parts[3] throw inside the lambda passed to
      // doTry.
      var parts = s.Split(new[] { '\n' }, 4);
      var version = new CfgVer(parts[0]);
      var fetchUrl = new Uri(parts[1]);
      var reportUrl = new Uri(parts[2]);
      var urls = new Config.Urls(fetchUrl, reportUrl);
      var configJson = parts[3];
      
      return new ConfigJsonWithSource(configJson, version, urls);
    });
  }
}
