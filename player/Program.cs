// The start of the game: the Unity player's part on the engine stand-in. It gives the engine the
// build's scenes, loads the first one (whose Loader starts the game) and runs the frame loop, turning
// typed lines into the device's input. `dotnet run --project player`, then one command a line:
//   tap NAME       a click on the active UI object named NAME (or whose path ends in NAME, or that
//                  shows NAME)
//   type TEXT      the keyboard: TEXT goes into the input field shown last
//   hold NAME SECONDS  a finger held on the UI object named NAME while the frame loop runs that long
//   touch NAME     the car meets the collider or trigger of the object named NAME
//   back           the device's back key, for one frame
//   wait SECONDS   the frame loop runs that long
//   screen         what the screen shows: the active screens, the car's speed, then the active
//                  objects and their texts
//   console        the debug console opens: its commands are listed
//   console NAME   runs one of them
//   quit
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Code;
using com.beltelor.TLPLib.Components.DebugConsole;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Screen = Assets.Code.Screens.Screen;

namespace Player {
  public static class Program {
    // The frame loop runs 60 frames a second; after each command it runs half a second.
    const float settle = 0.5f;

    public static void Main() {
      start();
      string line;
      while (!Frames.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        if (line.Trim() != "" && !run(line)) Console.WriteLine($"? {line.Trim()}");
    }

    /// <summary>One typed command, then the frame loop runs a moment; false when it is unknown or names nothing.</summary>
    public static bool run(string line) {
      var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
      var done = command(words[0], words.Length > 1 ? words[1].Trim() : "");
      wait(settle);
      return done;
    }

    /// <summary>The build's scenes, then the first of them, as the player does when it opens.</summary>
    public static void start() {
      Scenes.addToBuild();
      SceneManager.LoadScene(SRScenes.Loader.name);
      wait(settle);
    }

    public static void wait(float seconds) => Frames.run(Mathf.RoundToInt(seconds * 60));

    static bool command(string name, string arg) {
      switch (name) {
        case "tap": return tap(arg);
        case "type":
          var field = Object.FindObjectsOfType<InputField>().LastOrDefault();
          if (field == null) return false;
          field.text = arg;
          return true;
        case "hold":
          var space = arg.LastIndexOf(' ');
          if (space < 0 || !float.TryParse(arg.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var held)) return false;
          return hold(arg.Substring(0, space), held);
        case "touch": return touch(arg);
        case "back":
          Input.setKey(KeyCode.Escape, true);
          Frames.run();
          Input.setKey(KeyCode.Escape, false);
          return true;
        case "wait":
          if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) return false;
          wait(s);
          return true;
        case "screen":
          Console.Write(screen());
          return true;
        case "console":
          if (arg == "") {
            DConsole.instance.show();
            foreach (var c in DConsole.instance.commands.Keys) Console.WriteLine($"console: {c}");
            return true;
          }
          return DConsole.instance.run(arg);
        default: return false;
      }
    }

    static string path(Transform t) => t.parent ? path(t.parent) + "/" + t.name : t.name;

    /// <summary>What the object shows: its text, a slider's value, or how full a part-filled image is.</summary>
    static string shown(Transform t) {
      var fill = t.GetComponent<Image>()?.fillAmount ?? 1;
      return t.GetComponent<Text>()?.text ?? t.GetComponent<InputField>()?.text ??
        t.GetComponent<Slider>()?.value.ToString("0.00") ?? (fill < 1 ? $"filled {fill:0.00}" : null);
    }

    /// <summary>
    /// The engine's event system: the click goes to the handlers of the object named NAME (or whose
    /// path ends in NAME, or that shows NAME), or of its nearest parent that has one; the last one
    /// drawn, over the others, takes it.
    /// </summary>
    static bool tap(string name) {
      var go = pointed<IPointerClickHandler>(name);
      if (go == null) return false;
      var data = new PointerEventData();
      foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
      foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
      foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
      return true;
    }

    /// <summary>A finger held down on the object (as tap finds it) while the frame loop runs, then lifted.</summary>
    static bool hold(string name, float seconds) {
      var go = pointed<IPointerDownHandler>(name);
      if (go == null) return false;
      var data = new PointerEventData();
      foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
      wait(seconds);
      if (go) foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
      return true;
    }

    static GameObject pointed<Handler>(string name) {
      var handler = Object.FindObjectsOfType<Transform>()
        .Where(t => t.name == name || path(t).EndsWith("/" + name) || shown(t) == name)
        .Select(t => t.GetComponentInParent<Handler>())
        .LastOrDefault(h => h != null);
      var go = (handler as Component)?.gameObject;
      if (go) Console.WriteLine($"pointed at: {path(go.transform)}");
      return go;
    }

    /// <summary>
    /// The engine's 2D physics: the car's body meets the collider of the object named NAME, and the
    /// scripts of both get the message, a trigger's or a collision's.
    /// </summary>
    static bool touch(string name) {
      var car = Object.FindObjectOfType<BaseCar>()?.body.GetComponent<Collider2D>();
      var other = Object.FindObjectsOfType<Collider2D>().LastOrDefault(c => c.name == name || path(c.transform).EndsWith("/" + name));
      if (!car || !other) return false;
      if (other.isTrigger) {
        other.gameObject.SendMessage("OnTriggerEnter2D", car);
        car.gameObject.SendMessage("OnTriggerEnter2D", other);
      } else {
        var velocity = car.attachedRigidbody.velocity;
        other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(car, velocity));
        car.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other, -velocity));
      }
      return true;
    }

    /// <summary>The active screens, then the active objects of the scenes, each with the text it shows.</summary>
    public static string screen() {
      var text = new StringBuilder();
      foreach (var s in Object.FindObjectsOfType<Screen>()) text.AppendLine($"screen: {s.name} ({s.GetType().Name})");
      foreach (var car in Object.FindObjectsOfType<BaseCar>()) text.AppendLine($"car: speed {car.body.velocity.magnitude:0.0}");
      foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => !t.parent && t.localScale != Vector3.zero)) tree(root, 1, text);
      return text.ToString();
    }

    static void tree(Transform t, int depth, StringBuilder text) {
      var s = shown(t);
      text.AppendLine($"{new string(' ', 2 * depth)}{t.name}{(string.IsNullOrEmpty(s) ? "" : ": " + s)}");
      // What is scaled to nothing is not seen.
      foreach (Transform child in t)
        if (child.gameObject.activeSelf && child.localScale != Vector3.zero) tree(child, depth + 1, text);
    }
  }
}
