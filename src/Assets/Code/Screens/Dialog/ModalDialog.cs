using System.Collections.Generic;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// A dialog over the screen with a text and one or two buttons. A button closes the dialog and
  /// then runs its action; the back button (and the close button, when shown) closes it with the
  /// close action.
  /// </summary>
  public class ModalDialog : FloatingWindow {
    public enum ButtonColor { GREEN, ORANGE }

    /// <summary>What a button does once the dialog has closed.</summary>
    public abstract class ButtonAction {
      public abstract void run();
    }

    public class BA_NoOp : ButtonAction {
      public static readonly BA_NoOp instance = new BA_NoOp();
      BA_NoOp() {}
      public override void run() {}
    }

    public class BA_Code : ButtonAction {
      readonly System.Action code;
      public BA_Code(System.Action code) { this.code = code; }
      public override void run() => code();
    }

    public struct ButtonCommonData {
      public readonly string text;
      public readonly ButtonColor color;

      public ButtonCommonData(string text, ButtonColor color) {
        this.text = text;
        this.color = color;
      }
    }

    public struct ButtonData {
      public readonly ButtonCommonData common;
      public readonly ButtonAction action;

      /// <summary>A missing action does nothing.</summary>
      public ButtonData(ButtonCommonData common, ButtonAction action) {
        this.common = common;
        this.action = action ?? BA_NoOp.instance;
      }

      public ButtonData(string text, ButtonColor color, ButtonAction action) : this(new ButtonCommonData(text, color), action) {}
    }

    /// <summary>The dialogs open now, the last opened last.</summary>
    static readonly List<ModalDialog> open = new List<ModalDialog>();

    readonly ButtonAction closeAction;
    readonly List<ISubscription> subscriptions = new List<ISubscription>();

    protected ModalDialog(GameObjectPool<DialogBinding> pool, Vector2 size, ButtonAction closeAction) : base(pool, size) {
      this.closeAction = closeAction ?? BA_NoOp.instance;
    }

    public static ModalDialog run(
      string text, These<ButtonData, ButtonData> buttons, GameObjectPool<DialogBinding> pool,
      ButtonAction closeAction = null, bool showClose = false, Vector2 size = default(Vector2)
    ) {
      var dialog = new ModalDialog(pool, size, closeAction);
      setup(dialog, dialog.binding.setupForModalDialog(text, buttons, showClose));
      return dialog;
    }

    /// <summary>
    /// Shows the dialog: each click closes it, then runs the action the click gives; a close click
    /// gives none and runs the close action.
    /// </summary>
    protected static void setup(ModalDialog dialog, IEnumerable<Tpl<IObservable<Unit>, Fn<Option<ButtonAction>>>> clicks) {
      foreach (var click in clicks) {
        var actionOf = click._2;
        dialog.subscriptions.Add(click._1.subscribe(_ => dialog.close(actionOf().getOrElse(dialog.closeAction))));
      }
      dialog.gameObject.SetActive(true);
      open.Add(dialog);
    }

    void close(ButtonAction action) {
      if (!open.Remove(this)) return;
      foreach (var sub in subscriptions) sub.unsubscribe();
      subscriptions.Clear();
      Dispose();
      action.run();
    }

    /// <summary>Closes the dialog opened last, if any, as its close button would.</summary>
    public static bool handleBack() {
      if (open.Count == 0) return false;
      var dialog = open[open.Count - 1];
      dialog.close(dialog.closeAction);
      return true;
    }
  }
}
