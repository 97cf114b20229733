/*
 * Keeps a text label showing the world's total star count, updated from the world's totalStars
 * stream while this object is alive.
 */
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Models;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Screens.ScreenElements {
  class WorldTotalStars : MonoBehaviour, IScreenElement {
    public Text text;

    public void init(WorldModel world) {
      world.totalStars.subscribeWhileAlive(this, stars => {
        text.text = stars.ToString();
      });
    }
  }
}
