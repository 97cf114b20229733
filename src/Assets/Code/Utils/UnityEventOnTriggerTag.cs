/*
 * Invokes a UnityEvent when a collider with the chosen tag enters the trigger, by default only the
 * first time; layers are not checked.
 */
using Assets.Code.Screens;
using System;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils {
  [AdvancedInspector(true)]
  public class UnityEventOnTriggerTag : MonoBehaviour {
    [TextField(TextFieldType.Tag)]
    public String tag;
    public UnityEvent onTrigger;
    public bool onlyOnce = true;
    private bool triggered;

    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (onTrigger == null) return;
      if (onlyOnce && triggered) return;

      var isTag = collision.CompareTag(tag);

      if (!isTag) return;

      triggered = true;
      onTrigger.Invoke();
    }
  }
}
