/*
 * Holds inspector-assigned references for a Spine-animated character: its skeleton and renderer,
 * the names of its animation clips, and a water particle effect with its spray sound.
 */
using UnityEngine;
using Spine.Unity;
using Assets.Code.Sounds;

namespace Assets.Code.Cars {
	public class DrasatorAnimations : MonoBehaviour {
		public SkeletonAnimation animation;
		public MeshRenderer skeletonRenderer;
		/// <summary>
		/// The SpineAnimation attribute lets the inspector pick each string from the skeleton's
		/// animation names.
		/// </summary>
		[SpineAnimation]
		public string carDrive;
		[SpineAnimation]
		public string motorcycleDrive;
		[SpineAnimation]
		public string punch;
		[SpineAnimation]
		public string punch2;
		[SpineAnimation]
		public string punch3;
		[SpineAnimation]
		public string extinguishFire;
		[SpineAnimation]
		public string jump;
		[SpineAnimation]
		public string run;
		[SpineAnimation]
		public string heal;
		[SpineAnimation]
		public string idle;

		public ParticleSystem waterParticles;
		public ContinuousSoundPlayer waterSpraySound;
	}
}
