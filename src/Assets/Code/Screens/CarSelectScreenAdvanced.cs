/*
 * Builds a carousel of car buttons from the world's car skins and keeps the controls in step with
 * the selected page. init clones one template button per car and subscribes refresh to the
 * carousel page, so every page change updates the arrows, the lock state, the star counter and
 * four stat sliders. Play or centre clicks go through carSelected, which pushes the car into the
 * inherited _carClick only when the world reports it unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using Assets.Code.UI;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using GeneralBehaviours;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens
{
    public class CarSelectScreenAdvanced : CarSelectScreenBase
    {
        [SerializeField] CarButton button;
        [SerializeField] UIClickForwarder nextButton;
        [SerializeField] UIClickForwarder prevButton;
        [SerializeField] UIClickForwarder centerButton;
        [SerializeField] GameObject playButton;
        [SerializeField] GameObject locked;
        [SerializeField] Text requiredStars;
        [SerializeField] Slider stat1;
        [SerializeField] Slider stat2;
        [SerializeField] Slider stat3;
        [SerializeField] Slider stat4;
        [SerializeField] Carousel carousel;

        IList<CarsSkinModel> cars;

        int itemCount => cars.Count;

        /// <summary>
        /// Each clone is moved to first sibling, so the hierarchy order is the reverse of the car
        /// list, while carousel.elements keeps list order.
        /// </summary>
        protected override void init()
        {
            cars = world.carsSkinModels;

            foreach (var c in cars)
            {
                var item = Instantiate(button);
                item.transform.SetParent(carousel.transform, false);
                item.transform.SetAsFirstSibling();
                item.setCar(c.prefab);
                item.GetComponent<Image>().sprite = c.prefab.GetComponent<CarAdvancedStats>().buttonImage;
                carousel.elements.Add(item.gameObject);
            }

            // The template is hidden only after cloning, so the clones keep the template's active
            // state.
            button.gameObject.SetActive(false);

            playButton.uiClick().subscribe(_ => carSelected());
            centerButton.onClick.subscribe(_ => carSelected());
            prevButton.onClick.subscribe(_ => carousel.prevPage());
            nextButton.onClick.subscribe(_ => carousel.nextPage());

            carousel.page.subscribe(refresh);
        }

        void carSelected()
        {
            // The page value is used directly as an index into cars, so clicks on a locked car
            // push nothing.
            var car = cars[carousel.page.value];
            if (world.isCarUnlocked(car.prefab))
            {
                _carClick.push(car);
            }
        }

        void refresh(int selectedIndex)
        {
            // Clamping keeps the index inside the list, which needs at least one car. Arrows
            // appear only when a neighbour exists, so both are hidden for a single car.
            selectedIndex = Mathf.Clamp(selectedIndex, 0, itemCount - 1);

            prevButton.gameObject.SetActive(selectedIndex > 0);
            nextButton.gameObject.SetActive(selectedIndex < itemCount - 1);

            var car = cars[selectedIndex];

            var unlocked = world.isCarUnlocked(car.prefab);
            playButton.SetActive(unlocked);
            locked.SetActive(!unlocked);
            requiredStars.gameObject.SetActive(!unlocked);

            // Shows current stars against the car's requirement, e.g. "7/12"; it is visible only
            // while the car is locked.
            requiredStars.text = $"{world.totalStars.value}/{world.carRequiredStars(car.prefab)}";

            setSlider(stat1, car.prefab, st => st.acceleration);
            setSlider(stat2, car.prefab, st => st.maxSpeed);
            setSlider(stat3, car.prefab, st => st.tilt);
            setSlider(stat4, car.prefab, st => st.wheelsFriction);
        }

        /// <summary>
        /// Scales one stat against the range of that stat across all cars and maps it into 0.1 to
        /// 1, so even the weakest car shows some bar. For example, accelerations of 2, 4 and 6 give
        /// 4 an InverseLerp of 0.5 and a slider value of 0.55. If every car has the same value,
        /// InverseLerp returns 0 and the slider shows 0.1.
        /// </summary>
        void setSlider(Slider slider, CarSprites currentCar, System.Func<CarAdvancedStats, float> getParameter)
        {
            var stats = cars.Select(car => car.prefab.GetComponent<CarAdvancedStats>()).ToList();

            var max = stats.Max(getParameter); 
            var min = stats.Min(getParameter);
            var val = getParameter(currentCar.GetComponent<CarAdvancedStats>());

            slider.value = Mathf.Lerp(.1f, 1f, Mathf.InverseLerp(min, max, val));
        }
    }
}
