/*
 * Shows one of two gradient objects to mark a tab as selected or not. After each assignment the
 * two objects are opposite, but they stay as placed in the scene until selected is first set.
 */
using System;
using com.beltelor.TLPLib.Components;
using UnityEngine;
using Object = UnityEngine.Object;


namespace Assets.Code.Currency {
  public class TabButton : MonoBehaviour {
    [SerializeField] GameObject enabledGradiant;
    [SerializeField] GameObject disableGradiant;
    [SerializeField] public UIClickForwarder clickForwarder;

    bool _selected;

    public bool selected {
      get { return _selected; }
      set {
        _selected = value;
        enabledGradiant.SetActive(_selected);
        disableGradiant.SetActive(!_selected);
      }
    }
  }
}
