/*
 * Each frame, copies the wind settings from this component's inspector fields into the shared
 * windy material, using shader property IDs looked up once in Awake. Whichever instance wakes last
 * becomes the static instance.
 */
using UnityEngine;

namespace Assets {
    public class WindySpriteManager : MonoBehaviour {
        public static WindySpriteManager instance;

        public float speed = 3;
        public float constantStrength = 0;
        public float sideWave = 1;
        public float amplitude = 1;
        public Vector3 windDirection = new Vector3(1, 0, 0);

        void Awake() {
            instance = this;
            idSpeed = Shader.PropertyToID("_speed");
            idConstantStrength = Shader.PropertyToID("_constantStrength");
            idSideWave = Shader.PropertyToID("_sideWave");
            idAmplitude = Shader.PropertyToID("_amplitude");
            idWindDirection = Shader.PropertyToID("_windDirection");
        }

        /// <summary>
        /// Cached IDs avoid string lookups every frame; Update relies on Awake having filled them.
        /// </summary>
        int idSpeed, idConstantStrength, idSideWave, idAmplitude, idWindDirection;
        void Update() {
            var mat = WindySpriteHelper.getDefaultMaterial();
            mat.SetFloat(idSpeed, speed);
            mat.SetFloat(idConstantStrength, constantStrength);
            mat.SetFloat(idSideWave, sideWave);
            mat.SetFloat(idAmplitude, amplitude);
            mat.SetVector(idWindDirection, windDirection);
        }
    }
}
