using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Endless {
  /// <summary>
  /// Popup of the race screen that shows the current mission, whether it was completed or failed
  /// and, at the end of a won race, hands out the mission reward.
  /// </summary>
  public class MissionPopup : MonoBehaviour {
    [SerializeField] Text description, reward;
    [SerializeField] GameObject missionPanel, completePanel, failedPanel, rewardButton;
    [SerializeField] Transform rewardCoin;
    [SerializeField] float coinFlyDuration = .7f;

    /// <summary>Taps on the button that collects the mission reward.</summary>
    public IObservable<AE_RaceEndTap.ButtonTap> rewardTap =>
      rewardButton.uiClick().map(_ => AE_RaceEndTap.ButtonTap.REWARD);

    public void initInfo(string desc, uint rewardCoins) {
      description.text = desc;
      reward.text = rewardCoins.ToString();
    }

    public void showMission() => show(missionPanel);

    public void showCompleteOrFailed(bool complete) => show(complete ? completePanel : failedPanel);

    /// <summary>
    /// Shows the completed mission; tapping the reward button flies the coin to
    /// <paramref name="iconPos"/>, then calls <paramref name="onDone"/> and closes the popup.
    /// </summary>
    public void showCompleteSummary(Vector3 iconPos, System.Action onDone) {
      show(completePanel);
      rewardButton.SetActive(true);
      rewardButton.uiClick().subscribeForOneEvent(_ => {
        rewardButton.SetActive(false);
        var start = rewardCoin.position;
        rewardCoin.DOMove(iconPos, coinFlyDuration).OnComplete(() => {
          rewardCoin.position = start;
          gameObject.SetActive(false);
          onDone();
        });
      });
    }

    void show(GameObject panel) {
      missionPanel.SetActive(panel == missionPanel);
      completePanel.SetActive(panel == completePanel);
      failedPanel.SetActive(panel == failedPanel);
      rewardButton.SetActive(false);
      gameObject.SetActive(true);
    }
  }
}
