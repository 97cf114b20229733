/*
 * Modal dialog variant whose buttons take the text typed into an input field and turn it into the
 * action to run.
 */
using Assets.Code.Utils;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  public class ModalInputDialog : ModalDialog {
    protected ModalInputDialog(GameObjectPool<DialogBinding> pool, Vector2 size, ButtonAction closeAction) 
    : base(pool, size, closeAction) {}

    public struct ButtonData {
      public readonly ButtonCommonData common;
      public readonly Fn<string, ButtonAction> action;

      public ButtonData(ButtonCommonData common, Fn<string, ButtonAction> action = null) {
        this.common = common;
        // Without an action each button maps any input to the shared no-op action, so callers
        // never get null.
        this.action = action ?? (_ => BA_NoOp.instance);
      }

      public ButtonData(string text, ButtonColor color, Fn<string, ButtonAction> action = null) : 
          this(new ButtonCommonData(text, color), action) {}
    }

    /// <summary>
    /// Builds the dialog through the base constructor, sets the binding up with text, placeholder
    /// and one or two buttons, then runs the shared setup with that result; a zero size falls back
    /// to the default.
    /// </summary>
    public static ModalInputDialog runInput(
      string text,
      string placeholderText,
      These<ButtonData, ButtonData> buttons,
      GameObjectPool<DialogBinding> pool,
      ButtonAction closeAction = null,
      bool showClose              = false,
      Vector2 size                = default(Vector2)
    ) {
      var dialog = new ModalInputDialog(pool, size, closeAction);
      setup(dialog, dialog.binding.setupForModalInputDialog(
        text, placeholderText, buttons, showClose, closeAction
      ));
      return dialog;
    }
  }
}
