// Replacement of the maker's utility library (com.beltelor.TLPLib): values kept in the engine's
// PlayerPrefs under a key, read once and written through on every change. A missing key gets the
// default stored at once; forceInsert also replaces a stored value that can't be read.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;
using com.beltelor.TLPLib.caching;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Data {
  public class PrefVal<A> : Ref<A> {
    public readonly string key;
    readonly Fn<A, string> serialize;
    A _value;

    public PrefVal(string key, A defaultValue, Fn<A, string> serialize, Fn<string, Option<A>> deserialize, bool forceInsert) {
      this.key = key;
      this.serialize = serialize;
      var stored = PlayerPrefs.HasKey(key) ? deserialize(PlayerPrefs.GetString(key)) : F.none<A>();
      _value = stored.getOrElse(defaultValue);
      if (!PlayerPrefs.HasKey(key) || (stored.isEmpty && forceInsert)) write();
    }

    void write() {
      PlayerPrefs.SetString(key, serialize(_value));
      PlayerPrefs.Save();
    }

    public A value {
      get => _value;
      set {
        if (EqualityComparer<A>.Default.Equals(_value, value)) return;
        _value = value;
        write();
      }
    }

    public override string ToString() => $"{nameof(PrefVal)}({key}: {_value})";
  }

  public static class PrefVal {
    public static readonly PrefValStorage player = new PrefValStorage();

    public static string stringSerialize(string s) => s;
    public static Option<string> stringDeserialize(string s) => F.some(s);

    /// <summary>An RxRef that starts with the pref's value and writes each change back to it.</summary>
    public static RxRef<A> toRxRef<A>(this PrefVal<A> pref) {
      var rx = new RxRef<A>(pref.value);
      rx.subscribe(v => pref.value = v);
      return rx;
    }

    /// <summary>A cache blob kept in the pref: None is empty.</summary>
    public static ICachedBlob<A> optToCachedBlob<A>(this PrefVal<Option<A>> pref) => new PrefValCachedBlob<A>(pref);

    class PrefValCachedBlob<A> : ICachedBlob<A> {
      readonly PrefVal<Option<A>> pref;
      public PrefValCachedBlob(PrefVal<Option<A>> pref) { this.pref = pref; }

      public bool cached => pref.value.isSome;
      public Option<Try<A>> read() => pref.value.map(F.scs);
      public Try<Unit> store(A data) => F.doTry(() => { pref.value = F.some(data); });
      public Try<Unit> clear() => F.doTry(() => { pref.value = F.none<A>(); });
      public override string ToString() => pref.ToString();
    }
  }

  /// <summary>
  /// Makes PrefVals of the stored forms: numbers and strings as their text, bools as "true" or
  /// "false", dates as their ticks, sets as a JSON array of their elements' strings.
  /// </summary>
  public class PrefValStorage {
    public PrefVal<string> str(string key, string defaultValue, bool forceInsert = false, bool sync = false) =>
      new PrefVal<string>(key, defaultValue, PrefVal.stringSerialize, PrefVal.stringDeserialize, forceInsert);

    public PrefVal<int> integer(string key, int defaultValue, bool forceInsert = false, bool sync = false) =>
      new PrefVal<int>(key, defaultValue, i => i.ToString(), s => int.TryParse(s, out var i) ? F.some(i) : F.none<int>(), forceInsert);

    public PrefVal<bool> boolean(string key, bool defaultValue = false, bool forceInsert = false, bool sync = false) =>
      new PrefVal<bool>(key, defaultValue, b => b ? "true" : "false", s => bool.TryParse(s, out var b) ? F.some(b) : F.none<bool>(), forceInsert);

    public PrefVal<float> flt(string key, float defaultValue, bool forceInsert = false) =>
      new PrefVal<float>(
        key, defaultValue, f => f.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
        s => float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f)
          ? F.some(f) : F.none<float>(),
        forceInsert
      );

    /// <summary>Stored as milliseconds.</summary>
    public PrefVal<Duration> duration(string key, Duration defaultValue, bool forceInsert = false) =>
      new PrefVal<Duration>(
        key, defaultValue, d => d.millis.ToString(),
        s => int.TryParse(s, out var ms) ? F.some(new Duration(ms)) : F.none<Duration>(), forceInsert
      );

    /// <summary>A set whose elements are stored as bytes: a JSON array of their base64.</summary>
    public PrefVal<ImmutableHashSet<A>> hashSet<A>(
      string key, Fn<A, byte[]> serialize, Fn<byte[], Option<A>> deserialize,
      ImmutableHashSet<A> defaultValue = null, bool forceInsert = false
    ) => hashSet(key, a => Convert.ToBase64String(serialize(a)), s => deserialize(Convert.FromBase64String(s)), defaultValue, forceInsert);

    public PrefVal<DateTime> dateTime(string key, DateTime defaultValue, bool forceInsert = false) =>
      new PrefVal<DateTime>(
        key, defaultValue, d => d.ToBinary().ToString(),
        s => long.TryParse(s, out var l) ? F.some(DateTime.FromBinary(l)) : F.none<DateTime>(), forceInsert
      );

    /// <summary>Stored as the parts in base64, separated by commas.</summary>
    public PrefVal<A> base64<A>(
      string key, A defaultValue, Fn<A, IEnumerable<byte[]>> serialize, Fn<byte[][], Option<A>> deserialize,
      bool forceInsert = false
    ) => new PrefVal<A>(
      key, defaultValue,
      a => string.Join(",", serialize(a).Select(Convert.ToBase64String)),
      s => F.doTry(() => s.Length == 0 ? new byte[0][] : s.Split(',').Select(Convert.FromBase64String).ToArray())
        .value.flatMap(deserialize),
      forceInsert
    );

    public PrefVal<A> custom<A>(
      string key, A defaultValue, Fn<A, string> serialize, Fn<string, Option<A>> deserialize, bool forceInsert = false
    ) => new PrefVal<A>(key, defaultValue, serialize, deserialize, forceInsert);

    public PrefVal<ImmutableHashSet<A>> hashSet<A>(
      string key, Fn<A, string> serialize, Fn<string, Option<A>> deserialize,
      ImmutableHashSet<A> defaultValue = null, bool forceInsert = false
    ) => new PrefVal<ImmutableHashSet<A>>(
      key, defaultValue ?? ImmutableHashSet<A>.Empty,
      set => JsonSerializer.Serialize(set.Select(a => serialize(a))),
      s => F.doTry(() => JsonSerializer.Deserialize<string[]>(s)).value.map(strs =>
        strs.SelectMany(str => deserialize(str)).ToImmutableHashSet()
      ),
      forceInsert
    );
  }
}
