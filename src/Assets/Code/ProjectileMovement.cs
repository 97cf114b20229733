/*
 * Each frame, points a projectile's image along its rigidbody's velocity.
 */
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code {
    public class ProjectileMovement : MonoBehaviour, IMB_Update {
        [SerializeField] Transform projectileImage;
        public Rigidbody2D body;

        public void Update() {
            // LookRotation aims the forward axis along the 2D velocity (z = 0), and the result is
            // then rotated -90 degrees about y.
            projectileImage.rotation = Quaternion.LookRotation(body.velocity) * Quaternion.Euler(0, -90, 0);
        }

        public void changeImageRotation(Quaternion rotation) {
            // Update reassigns the rotation on every frame it runs, so a value set here holds only
            // until then.
            projectileImage.rotation = rotation;
        }
    }
}
