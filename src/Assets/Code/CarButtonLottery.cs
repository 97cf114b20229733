using Assets.Code.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
    public class CarButtonLottery : CarButton {
        public GameObject priceTextGO;
        public GameObject carNameGO;
        public Text priceText;
        CarsSkinModel model;

        public void setModel(CarsSkinModel model, int price) {
            this.model = model;
            setCar(model.prefab);
            // Runs after setCar has already centred the icon at scale 30, so the centring was
            // measured at the other size.
            setCarScale(25f);
            priceText.text = price.ToString();
            carName.text = model.prefab.iapData.defaultLanguageListing.title;
            showNameOrPrice(this.model.isUnlocked.value);
            // Not tied to this object's lifetime, unlike in the lockable button.
            this.model.isUnlocked.subscribe(showNameOrPrice);
        }

        void showNameOrPrice(bool showName) {
            priceTextGO.gameObject.SetActive(!showName);
            carNameGO.gameObject.SetActive(showName);
        }
    }
}
