/*
 * Emits mud from a wheel while it touches ground in the chosen layers. Collision callbacks raise a
 * flag, and each FixedUpdate turns emission on or off from that flag, sets the rate from the wheel
 * spin, and clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using Assets.Code.Utils;

namespace Assets.Code {
	internal class WheelParticles : MonoBehaviour
	{
		public float emmisionRate = 1f;
		public HingeJoint2D wheelJoint;
		public ParticleSystem mudParticles;
		public LayerMask layerMask;
		private ParticleSystem.EmissionModule emission;
		private bool doMud;

		public void Start() {
			// EmissionModule is a struct that writes through to the particle system, so setting
			// fields on this copy changes the emitter.
			wheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(onCollision);
			emission = mudParticles.emission;
		}

		private void onCollision(Collision2D col) {
			// 1 << layer builds that layer's bit. For layer 8 that is 256, and the result is
			// non-zero only if the mask includes layer 8.
			if ((1 << col.gameObject.layer & layerMask) == 0) return;
			doMud = true;
		}

		public void FixedUpdate() {
			emission.enabled = doMud;
			// Spin direction is ignored: jointSpeed -300 with rate 1 gives 300 particles per
			// second.
			emission.rate = new ParticleSystem.MinMaxCurve(Mathf.Abs(wheelJoint.jointSpeed) * emmisionRate);
			// Cleared here so emission stops at the next step unless a new contact arrives.
			doMud = false;
		}
	}
}
