/*
 * A wheel mud emitter that also aims its particles. Collision callbacks store the contact and
 * raise a flag. On each FixedUpdate with the flag set, it places the emitter at the contact point,
 * turns it to the surface normal, and picks the forward or back preset for the inner transform
 * from the spin direction. It is a separate component, not a subclass of WheelParticles.
 */
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Extensions;
using Assets.Code.Utils;

namespace Assets.Code {
	/**
	 * Extends WheelParticles by incorporating better adaption
	 * to different types of surfaces, e.g. the Mud-Particles direction.
	 */
	internal class WheelParticlesAdvanced : MonoBehaviour
	{
		public float emmisionRate = 1f;
		public float speedRate = 1f;
		public HingeJoint2D wheelJoint;
		public ParticleSystem mudParticles;
		public LayerMask layerMask;
		public Vector3 rotationForward;
		public Vector3 rotationBack;
		public Vector3 posForward;
		public Vector3 posBack;
		public Transform particlesParent;
		public Transform particlesInner;
		private ParticleSystem.EmissionModule emission;
		private bool doMud;
		private ContactPoint2D contact;

		public void Start() {
			wheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay.subscribe(onCollision);
			emission = mudParticles.emission;
		}

		private void onCollision(Collision2D col) {
			if ((1 << col.gameObject.layer & layerMask) == 0) return;
			// Keeps the first contact of the latest callback; when several callbacks come in one
			// step, the last one wins.
			contact = col.contacts[0];
			doMud = true;
		}

		public void FixedUpdate() {
			emission.enabled = doMud;
			// With no contact, emission is switched off and the rate, speed and placement stay as
			// they were last set.
			if (!doMud) return;

			var wheelSpeed = wheelJoint.jointSpeed;
			emission.rate = new ParticleSystem.MinMaxCurve(Mathf.Abs(wheelSpeed) * emmisionRate);
			// Particle start speed also follows the spin magnitude, scaled by speedRate.
			mudParticles.startSpeed = Mathf.Abs(wheelSpeed) * speedRate;

			// Uses the contact's x and y but keeps this object's own z depth.
			particlesParent.position = new Vector3(contact.point.x, contact.point.y, transform.position.z);
			// Turns the emitter's up axis to the normal. Flat ground with normal (0,1) gives 90 -
			// 90 = 0; a wall facing +x gives -90.
			particlesParent.rotation = Quaternion.Euler(
				0,
				0,
				Mathf.Atan2(contact.normal.y, contact.normal.x) * Mathf.Rad2Deg - 90f
			);
			
			// Positive speed picks the forward presets; zero and negative speeds pick the back
			// presets.
			particlesInner.localEulerAngles = (wheelSpeed > 0) ? rotationForward : rotationBack;
			particlesInner.localPosition = (wheelSpeed > 0) ? posForward : posBack;

			doMud = false;
		}

	}
}
