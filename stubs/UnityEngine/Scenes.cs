// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes without scene data. Loading a
// scene makes an empty scene of that name; nothing is read or written. LoadScene completes at the
// start of the next frame, LoadSceneAsync over a few frames (its AsyncOperation). A Single load
// destroys the root objects of every loaded scene and makes the new one active; an Additive one only
// adds it. UnloadScene destroys that scene's root objects at once. New objects belong to the active
// scene; DontDestroyOnLoad takes a root object out of all scenes. Build indexes: a name gets the next
// free index when first loaded; LoadScene of an unknown index makes a scene named by that number.
// Before any load there is one empty scene, named "", not in the build (index -1). The start program
// gives the build's scenes in order with the stand-in-only addToBuild, each with the code that makes
// its objects when it loads (the scene files are engine assets that this source does not have).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single = 0, Additive = 1 }

  internal sealed class SceneData {
    internal readonly string name;
    internal readonly int buildIndex;

    internal SceneData(string name, int buildIndex) {
      this.name = name;
      this.buildIndex = buildIndex;
    }
  }

  public struct Scene {
    readonly SceneData data;

    internal Scene(SceneData data) { this.data = data; }

    public string name => data?.name;
    public int buildIndex => data?.buildIndex ?? -1;

    // The objects without a parent in this scene, in their order.
    public GameObject[] GetRootGameObjects() {
      var found = new List<GameObject>();
      if (data != null)
        foreach (var t in Transform.roots)
          if (ReferenceEquals(t.go.scene, data) && !t.go.destroyed) found.Add(t.go);
      return found.ToArray();
    }
  }

  public static class SceneManager {
    const int asyncLoadFrames = 10;

    // Scene names by build index (null where no name is known yet).
    static readonly List<string> build = new List<string>();
    // What makes each scene's objects, by scene name.
    static readonly Dictionary<string, Action> contents = new Dictionary<string, Action>();
    // Loaded scenes in the order they were loaded.
    static readonly List<SceneData> loaded = new List<SceneData>();
    static SceneData active;

    internal static readonly SceneData dontDestroy = new SceneData("DontDestroyOnLoad", -1);

    internal static SceneData activeData {
      get {
        if (active == null) {
          active = new SceneData("", -1);
          loaded.Add(active);
        }
        return active;
      }
    }

    // Stand-in only: the next scene of the build, and what makes its objects when it is loaded (the
    // objects it makes belong to that scene).
    public static void addToBuild(string sceneName, Action content) {
      indexOf(sceneName);
      contents[sceneName] = content;
    }

    public static Scene GetActiveScene() => new Scene(activeData);

    public static Scene GetSceneByName(string name) {
      foreach (var s in loaded) if (s.name == name) return new Scene(s);
      return default;
    }

    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
      var index = indexOf(sceneName);
      new AsyncOperation(1, () => load(new SceneData(sceneName, index), mode));
    }

    public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) {
      var name = nameOf(sceneBuildIndex);
      new AsyncOperation(1, () => load(new SceneData(name, sceneBuildIndex), mode));
    }

    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
      var index = indexOf(sceneName);
      return new AsyncOperation(asyncLoadFrames, () => load(new SceneData(sceneName, index), mode));
    }

    public static bool UnloadScene(int sceneBuildIndex) => unload(loaded.Find(s => s.buildIndex == sceneBuildIndex));

    public static bool UnloadScene(string sceneName) => unload(loaded.Find(s => s.name == sceneName));

    static int indexOf(string name) {
      var index = build.IndexOf(name);
      if (index >= 0) return index;
      index = build.IndexOf(null);
      if (index < 0) {
        index = build.Count;
        build.Add(null);
      }
      build[index] = name;
      return index;
    }

    static string nameOf(int index) {
      if (index < 0) return index.ToString();
      while (build.Count <= index) build.Add(null);
      return build[index] ??= index.ToString();
    }

    static void load(SceneData scene, LoadSceneMode mode) {
      if (mode == LoadSceneMode.Single) {
        foreach (var s in loaded.ToArray()) destroyRoots(s);
        loaded.Clear();
        active = scene;
      } else if (active == null) {
        // The first, empty scene is there before anything is added to it.
        active = activeData;
      }
      loaded.Add(scene);
      if (!contents.TryGetValue(scene.name, out var content) || content == null) return;
      var was = active;
      active = scene;
      try {
        content();
      } finally {
        if (mode == LoadSceneMode.Additive) active = was;
      }
    }

    // As in Unity, the last loaded scene cannot be unloaded.
    static bool unload(SceneData scene) {
      if (scene == null) return false;
      if (loaded.Count == 1) {
        Debug.LogWarning("Unloading the last loaded scene is not supported.");
        return false;
      }
      destroyRoots(scene);
      loaded.Remove(scene);
      if (ReferenceEquals(active, scene)) active = loaded[0];
      return true;
    }

    static void destroyRoots(SceneData scene) {
      foreach (var go in new Scene(scene).GetRootGameObjects()) Object.destroyNow(go);
    }

    internal static void reset() {
      build.Clear();
      contents.Clear();
      loaded.Clear();
      active = null;
    }
  }
}
