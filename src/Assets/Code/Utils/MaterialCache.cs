using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Copies of prototype materials, one per prototype and key, set up once when first made.
  /// </summary>
  public class MaterialCache<Key> {
    readonly Act<Material, Key> setup;
    readonly Dictionary<Tpl<Material, Key>, Material> cache = new Dictionary<Tpl<Material, Key>, Material>();

    public MaterialCache(Act<Material, Key> setup) { this.setup = setup; }

    public Material add(Material prototype, Key key) {
      var cacheKey = F.t(prototype, key);
      if (!cache.TryGetValue(cacheKey, out var material)) {
        material = new Material(prototype);
        setup(material, key);
        cache.Add(cacheKey, material);
      }
      return material;
    }
  }
}
