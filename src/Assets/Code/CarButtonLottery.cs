/*
 * Lottery variant of the car button. It shows the car smaller, at scale 25, and switches between a
 * price label and the car name depending on whether the model is unlocked.
 */
using Assets.Code.Models;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
    public class CarButtonLottery : CarButton {
        public GameObject priceTextGO;
        public GameObject carNameGO;
        public Text priceText;
        CarsSkinModel model;
        ISubscription unlockedSub = Subscription.empty;

        public void setModel(CarsSkinModel model, int price) {
            this.model = model;
            setCar(model.prefab);
            setCarScale(25f);
            priceText.text = price.ToString();
            carName.text = model.prefab.iapData.defaultLanguageListing.title;
            // The current state is applied right away, so the labels match it without waiting for
            // a change to arrive.
            showNameOrPrice(this.model.isUnlocked.value);
            // Ends with this object, as in the lockable button, or with the next model set.
            unlockedSub.unsubscribe();
            unlockedSub = this.model.isUnlocked.subscribeWhileAlive(this, showNameOrPrice);
        }

        void showNameOrPrice(bool showName) {
            priceTextGO.gameObject.SetActive(!showName);
            carNameGO.gameObject.SetActive(showName);
        }
    }
}
