// Stand-in for the TypeSafe plug-in's runtime types: Layer and Scene, the values of the game's
// generated SRLayers and SRScenes classes. A layer is its name and index, its mask is 1 << index, and
// it converts to int as its index; a scene is its name and build index, and converts to int as its
// build index.
namespace TypeSafe {
  public sealed class Layer {
    public readonly string name;
    public readonly int index;
    public readonly int mask;

    public Layer(string name, int index) {
      this.name = name;
      this.index = index;
      mask = 1 << index;
    }

    public static implicit operator int(Layer layer) => layer.index;

    public override string ToString() => $"Layer({name}, {index})";
  }

  public sealed class Scene {
    public readonly string name;
    public readonly int buildIndex;

    public Scene(string name, int buildIndex) {
      this.name = name;
      this.buildIndex = buildIndex;
    }

    public static implicit operator int(Scene scene) => scene.buildIndex;

    public override string ToString() => $"Scene({name}, {buildIndex})";
  }
}
