// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept for real in one JSON file,
// PlayerPrefs.json, in the folder named by the environment variable UNITY_STANDIN_PREFS_DIR (by default
// Application.persistentDataPath), so prefs survive a restart. The file is read on first use and
// written on Save and on every change, so a crash loses nothing. As in Unity, a key holds one type;
// reading it as another type gives the default. PlayerPrefs.reload is stand-in only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine {
  public static class PlayerPrefs {
    sealed class Store {
      public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
      public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
      public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
    }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions {
      WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
    };
    static readonly object gate = new object();
    static Store store;

    static string path {
      get {
        var dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_PREFS_DIR");
        return Path.Combine(string.IsNullOrEmpty(dir) ? Application.persistentDataPath : dir, "PlayerPrefs.json");
      }
    }

    static Store prefs {
      get {
        if (store == null) {
          var file = path;
          store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), json) : new Store();
        }
        return store;
      }
    }

    // Writes the whole store to a new file that then replaces the old one.
    static void write() {
      var file = path;
      Directory.CreateDirectory(Path.GetDirectoryName(file));
      var temp = file + ".tmp";
      File.WriteAllText(temp, JsonSerializer.Serialize(prefs, json));
      File.Move(temp, file, true);
    }

    static void change(Action<Store> act) {
      lock (gate) {
        var s = prefs;
        act(s);
        write();
      }
    }

    static void put<T>(string key, Dictionary<string, T> into, T value) {
      var s = prefs;
      s.ints.Remove(key);
      s.floats.Remove(key);
      s.strings.Remove(key);
      into[key] = value;
    }

    static T get<T>(Func<Store, Dictionary<string, T>> from, string key, T defaultValue) {
      lock (gate) return from(prefs).TryGetValue(key, out var v) ? v : defaultValue;
    }

    public static void SetInt(string key, int value) => change(s => put(key, s.ints, value));
    public static void SetFloat(string key, float value) => change(s => put(key, s.floats, value));
    public static void SetString(string key, string value) => change(s => put(key, s.strings, value));

    public static int GetInt(string key) => GetInt(key, 0);
    public static int GetInt(string key, int defaultValue) => get(s => s.ints, key, defaultValue);
    public static float GetFloat(string key) => GetFloat(key, 0f);
    public static float GetFloat(string key, float defaultValue) => get(s => s.floats, key, defaultValue);
    public static string GetString(string key) => GetString(key, "");
    public static string GetString(string key, string defaultValue) => get(s => s.strings, key, defaultValue);

    public static bool HasKey(string key) {
      lock (gate) {
        var s = prefs;
        return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
      }
    }

    public static void DeleteAll() => change(s => {
      s.ints.Clear();
      s.floats.Clear();
      s.strings.Clear();
    });

    public static void Save() {
      lock (gate) write();
    }

    // Stand-in only: drops the prefs held in memory, so the next use reads the file again, as after a
    // restart of the game (the folder is looked up again too).
    public static void reload() {
      lock (gate) store = null;
    }
  }
}
