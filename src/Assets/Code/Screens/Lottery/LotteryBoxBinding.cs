/*
 * Inspector references for one lottery box: its tweens, particle effects, box object and car
 * button. The opened flag is set and read by LotteryScreen.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Lottery {
  public class LotteryBoxBinding : MonoBehaviour {
    public DOTweenAnimation boxDoTween;
    public DOTweenAnimation boxShake;
    public ParticleSystem openingFlash;
    public ParticleSystem openingFlashBang;
    public Transform spinningShine;
    public ParticleSystem glitter;
    public GameObject box;
    public CarButtonLottery carButton;
    public bool opened;
  }
}
