/*
 * Holds per-car tuning numbers and a button sprite as inspector-editable fields with defaults.
 */
using UnityEngine;

namespace Assets.Code {
    public class CarAdvancedStats : MonoBehaviour {

        public float wheelsFriction = 4;
        public float acceleration = 80;
        public float maxSpeed = 80;
        public float tilt = 250;
        public Sprite buttonImage;
    }
}
