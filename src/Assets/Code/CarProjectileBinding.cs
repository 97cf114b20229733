/*
 * Public fields with defaults, editable in the Unity inspector; the class has no methods, so other
 * code must read these values.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code
{
    public class CarProjectileBinding : MonoBehaviour
    {
        public ProjectileMovement projectilePrefab;
        public Transform shotPosition;
        public ParticleSystem particles;
        /// <summary>
        /// Defaults apply only when the component is first added; values saved in a scene or prefab
        /// override them.
        /// </summary>
        public float pushBackForce = 10f;
        public float fireForce = 30f;
        public float fireCooldown = 1f;
        public int projectileCount = 1;
        public float projectileShootingRate = 0.4f;
    }
}
