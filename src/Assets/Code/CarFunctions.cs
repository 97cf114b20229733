/*
 * Forwards simple commands to the current play session. Car commands read PlayScreen.carInstance
 * on every call: they log an error when there is no car and otherwise act on it. Camera commands
 * read PlayScreen.instance and set or clear one override on it. They log a warning only when no
 * screen exists and warning logging is on. Nothing is cached between calls, so a car or screen
 * that appears later is used by the next call. The reset methods set an override back to none
 * rather than to a number.
 */
using Assets.Code.Screens;
using DG.Tweening;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using Spine.Unity;

namespace Assets.Code {
    public class CarFunctions : MonoBehaviour {
        /// <summary>
        /// This is a property, not a field, so it is read again on every access.
        /// </summary>
        private static Option<BaseCar> carOpt => PlayScreen.carInstance;

        public void setControlsActive(bool active) {
            var o = carOpt;
            // Logging does not end the method; the foreach below just runs zero times on an empty
            // option.
            if (o.isEmpty) logNoCarError($"{nameof(setControlsActive)}({active})");
            foreach (var car in o) car.setControlsActive(active);
        }

        public void lockWheelPositions(bool locked) {
            var o = carOpt;
            if (o.isEmpty) logNoCarError($"{nameof(lockWheelPositions)}({locked})");
            foreach (var car in o) car.lockWheelPositions(locked);
        }

        public void setMaterial(Material mat) {
            var o = carOpt;
            if (o.isEmpty) logNoCarError($"{nameof(setMaterial)}({mat})");
            foreach (var car in o) car.setMaterial(mat);
        }

        public void restoreMaterial() {
            var o = carOpt;
            if (o.isEmpty) logNoCarError($"{nameof(restoreMaterial)}()");
            foreach (var car in o) car.restoreMaterial();
        }

        public void gameOver() {
            var o = carOpt;
            if (o.isEmpty) logNoCarError($"{nameof(gameOver)}()");
            // Only sets the lost flag on the car; controls, materials and camera are left as they
            // are.
            foreach (var car in o) car.lost = true;
        }

        static void logNoCarError(string s) {
            Log.error($"{nameof(CarFunctions)} - {s}: no car instance found!");
        }
        
        public void setCameraMove(bool move) {
            var opt = PlayScreen.instance;
            // The return inside the loop leaves right after the first screen is set, so the
            // warning below is reached only when the option was empty.
            foreach (var screen in opt) {
                screen.moveCamera = move;
                return;
            }
            
            if (opt.isEmpty && Log.isWarn) Log.warn(
                $"{nameof(CarFunctions)}.{nameof(setCameraMove)}({move}): {nameof(PlayScreen)} is empty!"
            );
        }

        public void setCameraMoveSpeed(float speed) {
            var opt = PlayScreen.instance;
            foreach (var screen in opt) {
                // some() wraps the speed as an override; resetCameraMoveSpeed replaces it with
                // none.
                screen.customCameraMoveSpeed = speed.some();
                return;
            }
            
            if (opt.isEmpty && Log.isWarn) Log.warn(
                $"{nameof(CarFunctions)}.{nameof(setCameraMoveSpeed)}({speed}): {nameof(PlayScreen)} is empty!"
            );
        }

        public void resetCameraMoveSpeed() {
            var opt = PlayScreen.instance;
            foreach (var screen in opt) {
                screen.customCameraMoveSpeed = F.none<float>();
                return;
            }
            
            if (opt.isEmpty && Log.isWarn) Log.warn(
                $"{nameof(CarFunctions)}.{nameof(resetCameraMoveSpeed)}(): {nameof(PlayScreen)} is empty!"
            );
        }
        
        public void setCameraZoom(float value) {
            var opt = PlayScreen.instance;
            foreach (var screen in opt) {
                screen.customCameraZoom = value.some();
                return;
            }
            
            if (opt.isEmpty && Log.isWarn) Log.warn(
                $"{nameof(CarFunctions)}.{nameof(setCameraZoom)}({value}): {nameof(PlayScreen)} is empty!"
            );
        }

        public void resetCameraZoom() {
            var opt = PlayScreen.instance;
            foreach (var screen in opt) {
                screen.customCameraZoom = F.none<float>();
                return;
            }
            
            if (opt.isEmpty && Log.isWarn) Log.warn(
                $"{nameof(CarFunctions)}.{nameof(resetCameraZoom)}(): {nameof(PlayScreen)} is empty!"
            );
        }

        public void setCameraZoomSpeed(float value) {
            var opt = PlayScreen.instance;
            foreach (var screen in opt) {
                screen.customCameraZoomSpeed = value.some();
                return;
            }
            
            if (opt.isEmpty && Log.isWarn) Log.warn(
                $"{nameof(CarFunctions)}.{nameof(setCameraZoomSpeed)}({value}): {nameof(PlayScreen)} is empty!"
            );
        }

        public void resetCameraZoomSpeed() {
            var opt = PlayScreen.instance;
            foreach (var screen in opt) {
                screen.customCameraZoomSpeed = F.none<float>();
                return;
            }
            
            if (opt.isEmpty && Log.isWarn) Log.warn(
                $"{nameof(CarFunctions)}.{nameof(resetCameraZoomSpeed)}(): {nameof(PlayScreen)} is empty!"
            );
        }

        public void fadeOut(float time) {
            var o = carOpt;
            if (o.isEmpty) logNoCarError($"{nameof(fadeOut)}({time})");
            foreach (var car in o) {
                // Fades the car sprites over time seconds, with 0 passed as the second argument.
                car.carSprites.fadeOut(time, 0f);
            }
        }

        public void fadeIn(float time) {
            var o = carOpt;
            if (o.isEmpty) logNoCarError($"{nameof(fadeIn)}({time})");
            foreach (var car in o)
                car.carSprites.fadeIn(time);
        }
    }
}
