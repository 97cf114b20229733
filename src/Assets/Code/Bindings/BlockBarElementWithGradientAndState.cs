/*
 * Recolours a gradient from two flags: active, set by the activate and deactivate overrides, and
 * filled, set by setState. Each change calls refresh, which picks one of three colour pairs and
 * marks the gradient's Graphic vertices dirty so Unity rebuilds the mesh.
 */
using game_general.Utils.Behaviours;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Bindings {
  public class BlockBarElementWithGradientAndState : BlockBarElement {
    [SerializeField] Gradient gradient;

    [SerializeField] GradientInfo active;
    [SerializeField] GradientInfo disabled;
    [SerializeField] GradientInfo unfilled;

    bool filled;
    bool isActive;

    protected override void activate() {
      base.activate();
      isActive = true;
      refresh();
    }

    protected override void deactivate() {
      base.deactivate();
      isActive = false;
      refresh();
    }

    public void setState(bool filled) {
      this.filled = filled;
      refresh();
    }

    void refresh() {
      // Inactive wins over filled: an inactive element shows the unfilled colours whatever
      // setState last set.
      if (!isActive) {
        gradient.topColor = unfilled.topColor;
        gradient.bottomColor = unfilled.bottomColor;
      } else if (filled) {
        gradient.topColor = active.topColor;
        gradient.bottomColor = active.bottomColor;
      } else {
        gradient.topColor = disabled.topColor;
        gradient.bottomColor = disabled.bottomColor;
      }

      gradient.GetComponent<Graphic>().SetVerticesDirty();
    }

    [System.Serializable]
    struct GradientInfo {
      public Color topColor;
      public Color bottomColor;
    }
  }
}
