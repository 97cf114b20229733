/*
 * Drives the energy display. Each energy value fills the block bar and shows the plus icon only
 * while energy is below the maximum. A click on the buy control becomes a bool stream: true when
 * energy can still be refilled and false when it is full, so listeners decide what to open.
 * onBuyEnergyClicked exists only after init.
 */
using game_general.Utils.Behaviours;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

using static com.beltelor.TLPLib.binding.Unity;
using Object = UnityEngine.Object;
using Unit = com.beltelor.TLPLib.Functional.Unit;

namespace Assets.Code.Currency {
  public class GameEnergyView : MonoBehaviour {
    [SerializeField] [NotNull] RectTransform icon;
    [SerializeField] [NotNull] UIClickForwarder buyEnergy;
    [SerializeField] [NotNull] GameObject plusIcon;
    
    [SerializeField] [NotNull] Transform barsParent;
    [SerializeField] [NotNull] BlockBar energyBar;

    public IObservable<bool> onBuyEnergyClicked { get; private set; }
    public Vector3 iconPosition => icon.position;

    public GameEnergyView init(
      [NotNull] IRxVal<int> viewEnergy, int maxEnergy
    ) {
      var onClicked = new Subject<bool>();
      onBuyEnergyClicked = onClicked;
      
      viewEnergy.subscribe(
        energy => {
          energyBar.activeActions = energy; 
          plusIcon.SetActive(
            energyBar.activeActions < maxEnergy
          );
        }
      );
      
      energyBar.maxActions = (uint) maxEnergy;
      
      // The subscription ends with this component, and the energy is read at click time rather
      // than at init.
      buyEnergy.onClick.subscribeWhileAlive(this, _ => {
        onClicked.push(viewEnergy.value < maxEnergy);
      });

      return this;
    }
  }
}
