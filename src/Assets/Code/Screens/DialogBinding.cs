using System.Collections.Generic;
using Assets.Code.Screens.Dialog;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using static Assets.Code.Screens.Dialog.ModalDialog;

namespace Assets.Code.Screens {
  /// <summary>
  /// The dialog prefab's parts: a text, up to two coloured buttons, a close button and an input
  /// field. The windows and dialogs that borrow it show the parts they use and hide the rest.
  /// </summary>
  public class DialogBinding : MonoBehaviour {
    [System.Serializable]
    public class ButtonBinding {
      public UIClickForwarder click;
      public Text label;
      public Image image;
    }

    public Text text;
    /// <summary>The left button shows "this" of the buttons given, the right one "that".</summary>
    public ButtonBinding leftButton, rightButton;
    public Sprite greenButton, orangeButton;
    public UIClickForwarder closeButton;
    public InputField input;
    public Text inputPlaceholder;

    public void setupForFloatingWindow(string text) {
      this.text.text = text;
      show(leftButton, F.none<ButtonCommonData>());
      show(rightButton, F.none<ButtonCommonData>());
      closeButton.gameObject.SetActive(false);
      input.gameObject.SetActive(false);
    }

    /// <summary>The clicks of the buttons shown, each with the action it asks for (None: close).</summary>
    public IEnumerable<Tpl<IObservable<Unit>, Fn<Option<ButtonAction>>>> setupForModalDialog(
      string text, These<ButtonData, ButtonData> buttons, bool showClose
    ) {
      this.text.text = text;
      input.gameObject.SetActive(false);
      return clicks(
        buttons.thisValue.map(b => F.t(b.common, new Fn<ButtonAction>(() => b.action))),
        buttons.thatValue.map(b => F.t(b.common, new Fn<ButtonAction>(() => b.action))),
        showClose, F.none<ButtonAction>()
      );
    }

    /// <summary>Like setupForModalDialog; a button's action is made from the text typed when it is clicked.</summary>
    public IEnumerable<Tpl<IObservable<Unit>, Fn<Option<ButtonAction>>>> setupForModalInputDialog(
      string text, string placeholderText, These<ModalInputDialog.ButtonData, ModalInputDialog.ButtonData> buttons,
      bool showClose, ButtonAction closeAction
    ) {
      this.text.text = text;
      input.gameObject.SetActive(true);
      input.text = "";
      inputPlaceholder.text = placeholderText;
      return clicks(
        buttons.thisValue.map(b => F.t(b.common, new Fn<ButtonAction>(() => b.action(input.text)))),
        buttons.thatValue.map(b => F.t(b.common, new Fn<ButtonAction>(() => b.action(input.text)))),
        showClose, F.opt(closeAction)
      );
    }

    IEnumerable<Tpl<IObservable<Unit>, Fn<Option<ButtonAction>>>> clicks(
      Option<Tpl<ButtonCommonData, Fn<ButtonAction>>> left, Option<Tpl<ButtonCommonData, Fn<ButtonAction>>> right, bool showClose,
      Option<ButtonAction> onClose
    ) {
      var result = new List<Tpl<IObservable<Unit>, Fn<Option<ButtonAction>>>>();
      void add(ButtonBinding binding, Option<Tpl<ButtonCommonData, Fn<ButtonAction>>> button) {
        show(binding, button.map(b => b._1));
        foreach (var b in button) result.Add(F.t(binding.click.onClick, new Fn<Option<ButtonAction>>(() => F.some(b._2()))));
      }
      add(leftButton, left);
      add(rightButton, right);
      closeButton.gameObject.SetActive(showClose);
      if (showClose) result.Add(F.t(closeButton.onClick, new Fn<Option<ButtonAction>>(() => onClose)));
      return result;
    }

    void show(ButtonBinding binding, Option<ButtonCommonData> button) {
      binding.click.gameObject.SetActive(button.isSome);
      foreach (var b in button) {
        binding.label.text = b.text;
        binding.image.sprite = b.color == ButtonColor.GREEN ? greenButton : orangeButton;
      }
    }
  }
}
