// Replacement of the maker's utility library (com.beltelor.TLPLib): the in-game debug console.
// There is no console UI: the handlers that register its commands are kept; show raises them and
// keeps the commands they register by name, and run runs one.
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Components.DebugConsole {
  public class DConsole {
    public static readonly DConsole instance = new DConsole();
    DConsole() {}

    /// <summary>Runs each time the console shows, to register its commands; no UI shows it here.</summary>
    public event Act<DConsole> onShow;

    /// <summary>Both values of a bool, for commands that set one.</summary>
    public static readonly bool[] bools = { true, false };

    public readonly Dictionary<string, Action> commands = new Dictionary<string, Action>();

    /// <summary>Opens the console: its commands are registered anew.</summary>
    public void show() {
      commands.Clear();
      onShow?.Invoke(this);
    }

    /// <summary>Runs the command of that name; false when there is none.</summary>
    public bool run(string name) {
      if (!commands.TryGetValue(name, out var command)) return false;
      command();
      return true;
    }

    public DConsoleRegistrar registrarFor(string prefix) => new DConsoleRegistrar(this, prefix);
  }

  public class DConsoleRegistrar {
    readonly DConsole console;
    readonly string prefix;

    public DConsoleRegistrar(DConsole console, string prefix) {
      this.console = console;
      this.prefix = prefix;
    }

    public void register(string name, Action run) => console.commands[$"{prefix}/{name}"] = run;
    public void register<A>(string name, Fn<A> run) => register(name, () => UnityEngine.Debug.Log($"{name}: {run()}"));

    /// <summary>Commands that show the number and step it up or down.</summary>
    public void registerNumeric(string name, Functional.Ref<int> value, Numeric numeric) {
      register(name, () => value.value);
      register($"{name} +", () => value.value += numeric.step);
      register($"{name} -", () => value.value -= numeric.step);
    }

    /// <summary>A command that turns the value over.</summary>
    public void registerToggle(string name, Functional.Ref<bool> value) =>
      register(name, () => value.value = !value.value);
  }

  /// <summary>How the console steps a number.</summary>
  public class Numeric {
    public static readonly Numeric integer = new Numeric(1);
    public readonly int step;
    Numeric(int step) { this.step = step; }
  }
}
