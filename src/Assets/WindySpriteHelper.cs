/*
 * Builds and caches meshes from sprites for a wind shader, encoding each vertex's wind weighting
 * into its vertex color, and supplies one shared material that uses the Sprites/Windy shader.
 * getModifiedMesh is the entry point: it looks up or builds the mesh for a sprite, wind type and
 * shift combination, and rebuilds it when forced or while editing outside play mode. regenerateAll
 * rebuilds every cached mesh in place, so existing references to those meshes see the new data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets {
    public static class WindySpriteHelper {
        /// <summary>
        /// This is the cache key. Equality compares sprite, type and shift, so the same sprite with
        /// a different shift gets its own mesh.
        /// </summary>
        public struct WindySpriteData {
            public readonly Sprite sprite;
            public readonly WindySprite.Type type;
            public readonly byte shift;

            public WindySpriteData(Sprite sprite, WindySprite.Type type, byte shift) {
                this.sprite = sprite;
                this.type = type;
                this.shift = shift;
            }

            public bool Equals(WindySpriteData other) {
                return Equals(sprite, other.sprite) && type == other.type && shift == other.shift;
            }

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                return obj is WindySpriteData && Equals((WindySpriteData) obj);
            }

            public override int GetHashCode() {
                unchecked {
                    // A null sprite hashes as 0; multiplying by 397 before each XOR mixes the
                    // fields.
                    int hashCode = sprite != null ? sprite.GetHashCode() : 0;
                    hashCode = (hashCode * 397) ^ (int)type;
                    hashCode = (hashCode * 397) ^ shift.GetHashCode();
                    return hashCode;
                }
            }
        }

        static readonly Dictionary<WindySpriteData, Mesh> cache = new Dictionary<WindySpriteData, Mesh>();
        static Material defaultMaterial;

        static void generateMesh(WindySpriteData spriteData, Mesh mesh) {
            var sprite = spriteData.sprite;
            // Copies the sprite's 2D vertices, 16-bit triangle indices and UVs into the mesh.
            mesh.vertices = sprite.vertices.Select(v => (Vector3) v).ToArray();
            mesh.triangles = sprite.triangles.Select(t => (int) t).ToArray();
            mesh.uv = sprite.uv;

            var vertices = mesh.vertices;
            var colors = new Color32[vertices.Length];

            var bounds = sprite.bounds;
            var minY = bounds.min.y;
            var minX = bounds.min.x;
            // Dividing the bounds size by 255 maps a coordinate onto 0..255. For example, a vertex
            // at the bottom of a 2-unit-tall sprite gives 0, and one at the top gives 255.
            var mulY = bounds.size.y / 255f;
            var mulX = bounds.size.x / 255f;

            if (spriteData.type == WindySprite.Type.CIRCULAR) {
                var maxDist = 0f;
                for (var i = 0; i < vertices.Length; i++)
                {
                    maxDist = Mathf.Max(maxDist, vertices[i].magnitude);
                }
                // After this, maxDist is the distance per byte step, so red is the vertex's
                // distance from the pivot scaled to 0..255, with the farthest vertex getting 255.
                // Green is the horizontal byte position times red over 256; for example, x byte
                // 128 and red 200 give 100.
                maxDist /= 255;
                for (var i = 0; i < vertices.Length; i++) {
                    colors[i].r = (byte) (vertices[i].magnitude / maxDist);
                    colors[i].g = (byte) ((vertices[i].x - minX) / mulX * colors[i].r / 256);
                    colors[i].b = spriteData.shift;
                }
            }
            else if (spriteData.type == WindySprite.Type.LINEAR) {
                // Linear: red is the height and green the horizontal position within the sprite
                // bounds, each scaled to 0..255. In both types, blue carries the shift value
                // unchanged.
                for (var i = 0; i < vertices.Length; i++) {
                    colors[i].r = (byte) ((vertices[i].y - minY) / mulY);
                    colors[i].g = (byte) ((vertices[i].x - minX) / mulX);
                    colors[i].b = spriteData.shift;
                }
            }

            mesh.colors32 = colors;
            // Keeps generated meshes out of the hierarchy and out of saved scenes.
            mesh.hideFlags = HideFlags.HideAndDontSave;
        }

        public static Material getDefaultMaterial() {
            // Created lazily on first request and then shared, so property changes made by the
            // wind manager reach every mesh drawn with it.
            if (defaultMaterial == null) {
                defaultMaterial = new Material(Shader.Find("Sprites/Windy"));
                defaultMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return defaultMaterial;
        }

        public static Mesh getModifiedMesh(WindySpriteData spriteData, bool force) {
            Mesh mesh;
            if (!cache.TryGetValue(spriteData, out mesh)) {
                mesh = new Mesh();
                generateMesh(spriteData, mesh);
                cache.Add(spriteData, mesh);
            }
            // A mesh just built is built a second time when forced or in edit mode. In edit mode,
            // every call rebuilds, so sprite changes show up immediately.
            if (force || (Application.isEditor && !Application.isPlaying)) {
                mesh.Clear();
                generateMesh(spriteData, mesh);
            }
            return mesh;
        }

        public static void regenerateAll() {
            foreach (var pair in cache) {
                pair.Value.Clear();
                generateMesh(pair.Key, pair.Value);
            }
        }
    }
}
