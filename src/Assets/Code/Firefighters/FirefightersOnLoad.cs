/*
 * On level load, every FirefighterFire in the scene that has no extinguished sound gets the shared
 * one set here, while fires that have their own keep it.
 */
using Assets.Code.Models;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.Firefighters {
    public class FirefightersOnLoad : MonoBehaviour, IOnLevelLoad {
        public SoundInfo extinguishedSound;

        public void run() {
            var fires = FindObjectsOfType<FirefighterFire>();
            foreach (var firefighterFire in fires) {
                if(!firefighterFire.extinguishedSound)
                    firefighterFire.extinguishedSound = extinguishedSound;
            }
        }
    }
}
