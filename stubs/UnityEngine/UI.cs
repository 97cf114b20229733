// Stand-in for the Unity engine (UnityEngine.EventSystems, UnityEngine.UI): the UI components, inert.
// Nothing is laid out or drawn and no pointer events arise here: a handler gets one only when code or
// a test calls it. UIBehaviour's OnEnable, OnDisable and OnRectTransformDimensionsChange are protected
// virtual, and the engine sends them as messages (the last when a RectTransform's size changes).
// Graphics hold their colour (white at first), Text its text, Image its sprite and fill amount (kept in
// 0..1), Slider its value (kept in 0..1, the default range), InputField its text, ScrollRect its
// horizontal position. A Graphic needs a RectTransform (AddComponent gives one). BaseMeshEffect is the base of mesh effects such as Gradient; no mesh is made.
namespace UnityEngine.EventSystems {
  public abstract class UIBehaviour : MonoBehaviour {
    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }
    protected virtual void OnRectTransformDimensionsChange() { }
  }

  public interface IEventSystemHandler { }

  // Stand-in: made with new PointerEventData() by a test that calls a handler.
  public class PointerEventData {
    public PointerEventData() { }
  }

  public interface IPointerClickHandler : IEventSystemHandler {
    void OnPointerClick(PointerEventData eventData);
  }

  public interface IPointerDownHandler : IEventSystemHandler {
    void OnPointerDown(PointerEventData eventData);
  }

  public interface IPointerUpHandler : IEventSystemHandler {
    void OnPointerUp(PointerEventData eventData);
  }
}

namespace UnityEngine.UI {
  using UnityEngine.EventSystems;

  [RequireComponent(typeof(RectTransform))]
  public abstract class Graphic : UIBehaviour {
    Color tint = Color.white;

    public virtual Color color {
      get => tint;
      set => tint = value;
    }

    public virtual void SetVerticesDirty() { }
  }

  public abstract class MaskableGraphic : Graphic { }

  public class Text : MaskableGraphic {
    string shown = "";

    public virtual string text {
      get => shown;
      set => shown = value ?? "";
    }
  }

  public class Image : MaskableGraphic {
    float fill = 1f;

    public Sprite sprite { get; set; }

    public float fillAmount {
      get => fill;
      set => fill = Mathf.Clamp01(value);
    }
  }

  public abstract class BaseMeshEffect : UIBehaviour { }

  public class Selectable : UIBehaviour { }

  public class Button : Selectable { }

  public class Toggle : Selectable { }

  public class Slider : Selectable {
    float current;

    public float value {
      get => current;
      set => current = Mathf.Clamp01(value);
    }
  }

  public class InputField : Selectable {
    string entered = "";

    public string text {
      get => entered;
      set => entered = value ?? "";
    }
  }

  public class ScrollRect : UIBehaviour {
    public float horizontalNormalizedPosition { get; set; }
  }
}
