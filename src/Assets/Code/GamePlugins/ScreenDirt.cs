/*
 * Spawns dirt objects when a splash from any WaterFloatSimple under the car carries the "mud" tag,
 * at most once per second.
 */
using System.Linq;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using Assets.Code.Utils;
using UnityEngine;

namespace Assets.Code.GamePlugins {
    public class ScreenDirt : BaseGamePlugin {
        public float forceThreshold = 1f;
        public GameObject[] dirtPrefabs;

        public override void init(WorldBinding world, Screens.PlayScreen playScreen, BaseCar car) {
            // joinAll merges the splash streams of every float into one, and onceEvery throttles
            // it on Unity time, so one second of mud splashes spawns dirt once.
            car.GetComponentsInChildren<WaterFloatSimple>().Select(c => c.splash)
                .ToArray().joinAll()
                .filter(t => t.CompareTag("mud"))
                .onceEvery(1.second(), TimeScale.Unity)
                .subscribe(_ => spawn());
        }

        void spawn() {
            // Instantiate gets no position or parent, so each copy uses the prefab's own
            // transform.
            foreach (var dirtPrefab in dirtPrefabs.random()) {
                Instantiate(dirtPrefab);
            }
        }
    }
}
