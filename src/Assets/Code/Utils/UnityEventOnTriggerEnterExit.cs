/*
 * Invokes separate UnityEvents when a car body enters and leaves the trigger. With onlyOnce, enter
 * and exit each have their own flag, so the first exit still fires after the first enter, and
 * later ones of either kind are ignored.
 */
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.Events;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.Code.Utils {
  public class UnityEventOnTriggerEnterExit : MonoBehaviour, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D {
    [SerializeField] private bool onlyOnce = true;
    [SerializeField] private UnityEvent onEnter;
    [SerializeField] private UnityEvent onExit;

    private bool triggeredEnter;
    private bool triggeredExit;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (onEnter == null) return;
      if (onlyOnce && triggeredEnter) return;

      if (collision.gameObject.layer == SRLayers.Body) {
        triggeredEnter = true;
        onEnter.Invoke();
      }
    }

    public void OnTriggerExit2D(Collider2D collision) {
      if (!enabled) return;
      if (onExit == null) return;
      if (onlyOnce && triggeredExit) return;

      if (collision.gameObject.layer == SRLayers.Body) {
        triggeredExit = true;
        onExit.Invoke();
      }
    }
  }
}
