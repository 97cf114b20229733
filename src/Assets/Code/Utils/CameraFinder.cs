/*
 * Lazily caches Camera.main and falls back to the origin when no main camera exists.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  public static class CameraFinder {
    private static Camera camera;
    public static Camera mainCamera {
      get {
        // Unity's null check also catches a destroyed camera, so the cache is refreshed after a
        // scene change.
        if(camera == null) {
          if (Camera.main != null) {
            camera = Camera.main;
          }
        }
        return camera;
      }
    }
    
    public static Vector3 mainCameraPos {
      get {
        if(mainCamera != null) {
          return mainCamera.transform.position;
        } else
          return Vector3.zero;
      }
    }
  }
}
