/*
 * Shows the time until the next fuel refill, refreshed once a second after OnEnable, as the prefix
 * followed by minutes and zero-padded seconds: 3 min 5 s shows the prefix and then 3:05. The text
 * is blank when fuel is full or before initAdvanced supplies the model.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Models;

namespace Assets.Code.Screens.ScreenElements {
  class RefillTimer : MonoBehaviour, IAdvancedScreenElement, IMB_OnEnable {
    public string prefix;
    public Text timer;
    AdvancedGameModel model;

    public void initAdvanced(AdvancedGameModel model) {
      this.model = model;
    }

    bool tick() {
      if (model == null) return true;

      if (model.currentFuel.value < model.maxFuel) {
        timer.gameObject.SetActive(true);
        var timespan = model.timeTillRefill();
        timer.text = $"{prefix}{timespan.Minutes}:{timespan.Seconds:D2}";
      } else {
        timer.text = "";
      }

      return true;
    }

    public void OnEnable() {
      timer.text = "";
      tick();
      ASync.EveryXSeconds(1, this, tick);
    }
  }
}
