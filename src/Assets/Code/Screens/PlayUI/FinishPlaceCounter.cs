using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// The RC race's place counter on the play UI: the player's place is one more than the number of
  /// other cars ahead of it.
  /// </summary>
  public class FinishPlaceCounter : MonoBehaviour, IMB_Update {
    [SerializeField] Text label;
    BaseCar player;

    public uint place { get; private set; } = 1;

    public void init(BaseCar player) => this.player = player;

    public void Update() {
      if (!player) return;
      uint ahead = 0;
      foreach (var car in FindObjectsOfType<BaseCar>())
        if (car != player && car.body.position.x > player.body.position.x) ahead++;
      place = ahead + 1;
      label.text = place.ToString();
    }
  }
}
