// Stand-in for the Unity engine (UnityEngine): rendering, inert. Nothing is drawn; textures, sprites,
// meshes, materials, renderers, cameras, text meshes and animators hold what is set and give it back.
// A Texture2D keeps its pixels; Sprite.Create works out a sprite's bounds, vertices and uvs from its
// rect; a material keeps its shader, texture and the values set on it (Renderer.material is the shared
// material, not a copy). Camera.main is the first enabled camera tagged "MainCamera";
// WorldToViewportPoint maps as an orthographic camera of Unity's default size (5) that is not turned.
// Animator records triggers (GetBool answers true for one set) and floats; no state machine runs.
// GUI.Button draws nothing and is never pressed.
using System.Collections.Generic;

namespace UnityEngine {
  public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

  public class Texture : Object {
    internal int w, h;

    public int width => w;
    public int height => h;
  }

  public sealed class Texture2D : Texture {
    Color32[] pixels;

    public Texture2D(int width, int height) {
      w = width;
      h = height;
      pixels = new Color32[width * height];
    }

    public Color32[] GetPixels32() => (Color32[])pixels.Clone();
    public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
    public void Apply(bool updateMipmaps = true) { }
  }

  public sealed class Sprite : Object {
    Sprite() { }

    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public float pixelsPerUnit { get; private set; }
    public Bounds bounds { get; private set; }
    public Vector2[] vertices { get; private set; }
    public Vector2[] uv { get; private set; }
    public ushort[] triangles { get; private set; }

    // A quad over rect (in the texture's pixels), pivot in 0..1 of the rect: vertices bottom-left,
    // top-left, top-right, bottom-right, in units relative to the pivot.
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) {
      float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
      float left = -pivot.x * w, bottom = -pivot.y * h;
      float tw = texture == null || texture.width == 0 ? 1 : texture.width;
      float th = texture == null || texture.height == 0 ? 1 : texture.height;
      float u0 = rect.x / tw, v0 = rect.y / th, u1 = (rect.x + rect.width) / tw, v1 = (rect.y + rect.height) / th;
      return new Sprite {
        texture = texture,
        rect = rect,
        pixelsPerUnit = pixelsPerUnit,
        bounds = new Bounds(new Vector3(left + w / 2, bottom + h / 2, 0), new Vector3(w, h, 0)),
        vertices = new[] {
          new Vector2(left, bottom), new Vector2(left, bottom + h), new Vector2(left + w, bottom + h), new Vector2(left + w, bottom)
        },
        uv = new[] { new Vector2(u0, v0), new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u1, v0) },
        triangles = new ushort[] { 0, 1, 2, 2, 3, 0 }
      };
    }
  }

  public sealed class Shader : Object {
    static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
    static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

    Shader() { }

    // Every name is found: there are no shaders to miss. The same name gives the same shader.
    public static Shader Find(string name) {
      if (!found.TryGetValue(name, out var shader) || !shader) {
        shader = new Shader { name = name };
        found[name] = shader;
      }
      return shader;
    }

    public static int PropertyToID(string name) {
      if (!ids.TryGetValue(name, out var id)) {
        id = ids.Count + 1;
        ids[name] = id;
      }
      return id;
    }
  }

  public sealed class Material : Object {
    // Values set by property id, in a list so that Instantiate copies it.
    struct Property {
      internal int id;
      internal Vector4 value;
    }

    List<Property> properties = new List<Property>();

    public Material(Shader shader) { this.shader = shader; }

    public Material(Material source) {
      shader = source.shader;
      mainTexture = source.mainTexture;
      properties = new List<Property>(source.properties);
      name = source.name;
    }

    public Shader shader { get; set; }
    public Texture mainTexture { get; set; }

    public void SetFloat(int nameID, float value) => set(nameID, new Vector4(value, 0, 0, 0));
    public float GetFloat(int nameID) => get(nameID).x;
    public void SetInt(string name, int value) => set(Shader.PropertyToID(name), new Vector4(value, 0, 0, 0));
    public int GetInt(string name) => (int)get(Shader.PropertyToID(name)).x;
    public void SetVector(int nameID, Vector4 vector) => set(nameID, vector);

    void set(int id, Vector4 value) {
      properties.RemoveAll(p => p.id == id);
      properties.Add(new Property { id = id, value = value });
    }

    Vector4 get(int id) {
      foreach (var p in properties) if (p.id == id) return p.value;
      return default;
    }
  }

  public sealed class Mesh : Object {
    Vector3[] verts = new Vector3[0];
    int[] tris = new int[0];
    Vector2[] uv1 = new Vector2[0], uv2s = new Vector2[0];
    Color[] cols = new Color[0];

    public Vector3[] vertices {
      get => (Vector3[])verts.Clone();
      set => verts = (Vector3[])value.Clone();
    }

    public int vertexCount => verts.Length;

    public int[] triangles {
      get => (int[])tris.Clone();
      set => tris = (int[])value.Clone();
    }

    public Vector2[] uv {
      get => (Vector2[])uv1.Clone();
      set => uv1 = (Vector2[])value.Clone();
    }

    public Vector2[] uv2 {
      get => (Vector2[])uv2s.Clone();
      set => uv2s = (Vector2[])value.Clone();
    }

    // colors and colors32 are two views of the same vertex colours, as in Unity.
    public Color[] colors {
      get => (Color[])cols.Clone();
      set => cols = (Color[])value.Clone();
    }

    public Color32[] colors32 {
      get {
        var r = new Color32[cols.Length];
        for (var i = 0; i < r.Length; i++) r[i] = cols[i];
        return r;
      }
      set {
        cols = new Color[value.Length];
        for (var i = 0; i < value.Length; i++) {
          var c = value[i];
          cols[i] = new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
      }
    }

    public void Clear() {
      verts = new Vector3[0];
      tris = new int[0];
      uv1 = new Vector2[0];
      uv2s = new Vector2[0];
      cols = new Color[0];
    }
  }

  public sealed class MeshFilter : Component {
    public Mesh mesh { get; set; }
  }

  public class Renderer : Component {
    public bool enabled { get; set; } = true;
    public Material sharedMaterial { get; set; }
    public int sortingOrder { get; set; }
    public string sortingLayerName { get; set; } = "Default";

    public Material material {
      get => sharedMaterial;
      set => sharedMaterial = value;
    }
  }

  public sealed class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
    public bool flipX { get; set; }
    public bool flipY { get; set; }
  }

  public sealed class MeshRenderer : Renderer { }

  public sealed class TextMesh : Component {
    public Color color { get; set; } = Color.white;
  }

  public sealed class Camera : Behaviour {
    const float orthographicSize = 5f;

    public int cullingMask { get; set; } = -1;
    public float farClipPlane { get; set; } = 1000f;
    public TransparencySortMode transparencySortMode { get; set; }

    public static Camera main {
      get {
        foreach (var c in FindObjectsOfType<Camera>())
          if (c.enabled && c.CompareTag("MainCamera")) return c;
        return null;
      }
    }

    public Vector3 WorldToViewportPoint(Vector3 position) {
      var rel = position - transform.position;
      var aspect = (float)Screen.width / Screen.height;
      return new Vector3(
        rel.x / (2 * orthographicSize * aspect) + 0.5f, rel.y / (2 * orthographicSize) + 0.5f, rel.z);
    }
  }

  public sealed class Animator : Behaviour {
    // Parameters set by name, in a list so that Instantiate copies it.
    struct Parameter {
      internal string name;
      internal float value;
    }

    List<Parameter> parameters = new List<Parameter>();

    public void SetTrigger(string name) => set(name, 1f);
    public void SetFloat(string name, float value) => set(name, value);
    public float GetFloat(string name) => get(name);
    public bool GetBool(string name) => get(name) != 0f;

    void set(string name, float value) {
      parameters.RemoveAll(p => p.name == name);
      parameters.Add(new Parameter { name = name, value = value });
    }

    float get(string name) {
      foreach (var p in parameters) if (p.name == name) return p.value;
      return 0f;
    }
  }

  public sealed class Canvas : Behaviour { }

  public static class GUI {
    public static bool Button(Rect position, string text) => false;
  }
}
