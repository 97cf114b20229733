using Assets.Code.Models;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code {
    public class CarButtonLockable : CarButton {
        public GameObject lockGO;
        public GameObject playButton;
        public Text playButtonText;

        public void setModel(CarsSkinModel model) {
            setCar(model.prefab);
            playButtonText.text = model.prefab.iapData.defaultLanguageListing.title;
            
            // Subscription ends with this object; lock icon and play button always show opposite
            // states.
            model.isUnlocked.subscribeWhileAlive(this, b => {
                lockGO.SetActive(!b);
                playButton.SetActive(b);
            });
        }
    }
}
