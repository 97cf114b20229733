using Assets.Code.Models;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code {
    public class CarButtonLockable : CarButton {
        public GameObject lockGO;
        public GameObject playButton;
        public Text playButtonText;
        ISubscription unlockedSub = Subscription.empty;

        public void setModel(CarsSkinModel model) {
            setCar(model.prefab);
            playButtonText.text = model.prefab.iapData.defaultLanguageListing.title;
            
            // Subscription ends with this object or with the next model set; lock icon and play
            // button always show opposite states.
            unlockedSub.unsubscribe();
            unlockedSub = model.isUnlocked.subscribeWhileAlive(this, unlocked => {
                lockGO.SetActive(!unlocked);
                playButton.SetActive(unlocked);
            });
        }
    }
}
