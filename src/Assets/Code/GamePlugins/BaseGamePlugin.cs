/*
 * Base for game plugins, which are initialised with the world binding, play screen and car.
 */
using Assets.Code.Screens;
using UnityEngine;

namespace Assets.Code.GamePlugins {
    public abstract class BaseGamePlugin : MonoBehaviour {
        public abstract void init(WorldBinding world, PlayScreen playScreen, BaseCar car);
    }
}
