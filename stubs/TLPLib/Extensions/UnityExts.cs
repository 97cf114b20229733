// Replacement of the maker's utility library (com.beltelor.TLPLib): extensions of the engine's
// objects.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace com.beltelor.TLPLib.Extensions {
  public static class UnityExts {
    /// <summary>The component of that type on the object, added if there is none.</summary>
    public static A EnsureComponent<A>(this GameObject go) where A : Component =>
      go.GetComponent<A>() ?? go.AddComponent<A>();

    /// <summary>A copy of the object, placed as given.</summary>
    public static A clone<A>(this A original, Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
      where A : Object {
      var copy = parent ? Object.Instantiate(original, parent, false) : Object.Instantiate(original);
      var transform = copy is GameObject go ? go.transform : (copy as Component)?.transform;
      if (transform) {
        if (position.HasValue) transform.position = position.Value;
        if (rotation.HasValue) transform.rotation = rotation.Value;
      }
      return copy;
    }

    public static A clone<A>(this A original, Transform parent) where A : Object => original.clone(null, null, parent);

    public static A dontDestroyOnLoad<A>(this A component) where A : Component {
      Object.DontDestroyOnLoad(component.gameObject);
      return component;
    }

    public static Reactive.IObservable<Unit> uiClick(this GameObject go) => go.EnsureComponent<UIClickForwarder>().onClick;
    public static Reactive.IObservable<Unit> uiClick(this Component component) => component.gameObject.uiClick();

    public static Vector2 withY(this Vector2 v, float y) => new Vector2(v.x, y);

    /// <summary>The vector with the coordinates given replaced.</summary>
    public static Vector3 with3(this Vector3 v, float? x = null, float? y = null, float? z = null) =>
      new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);

    public static void setEmissionEnabled(this ParticleSystem particles, bool enabled) {
      var emission = particles.emission;
      emission.enabled = enabled;
    }

    /// <summary>Shows the texture in place of the sprite's, centred.</summary>
    public static void replaceSpriteTexture(this Image image, Texture2D texture) =>
      image.sprite = spriteFor(texture, image.sprite);

    public static void replaceSpriteTexture(this SpriteRenderer renderer, Texture2D texture) =>
      renderer.sprite = spriteFor(texture, renderer.sprite);

    static Sprite spriteFor(Texture2D texture, Sprite current) => Sprite.Create(
      texture, new Rect(0, 0, texture.width, texture.height),
      new Vector2(0.5f, 0.5f), current ? current.pixelsPerUnit : 100
    );

    public static Color withAlpha(this Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);

    public static void applyAlpha(this Graphic graphic, float alpha) => graphic.color = graphic.color.withAlpha(alpha);

    public static void setLayerRecursively(this GameObject go, int layer) {
      go.layer = layer;
      foreach (Transform child in go.transform) child.gameObject.setLayerRecursively(layer);
    }
  }

  public static class SceneExts {
    /// <summary>The objects of that type in the scene, inactive ones too.</summary>
    public static IEnumerable<A> findObjectsOfTypeAll<A>(this Scene scene) =>
      scene.GetRootGameObjects().SelectMany(go => go.GetComponentsInChildren<A>(true));
  }
}
