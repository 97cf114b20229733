/*
 * Car button variant whose model setter only shows the car's icon and name.
 */
using Assets.Code.Models;
using UnityEngine.UI;

namespace Assets.Code {
    public class CarButtonWon : CarButton {
        public Image unlockLotteryChest;

        public void setModel(CarsSkinModel model) {
            setCar(model.prefab);
        }
    }
}
