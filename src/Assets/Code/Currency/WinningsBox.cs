/*
 * Holds Inspector-assigned references for a winnings box view: click forwarders for opening the
 * box and doubling coins, coin text, car button, closed and opened images, DOTween animations,
 * particle effects and shine images.
 */
using com.beltelor.TLPLib.Components;
using DG.Tweening;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class WinningsBox : MonoBehaviour {
    public UIClickForwarder box;
    public UIClickForwarder doubleCoins;
    public Text coinAmountText;
    public CarButtonWon carButton;
    public Image boxClosed;
    public Image boxOpenCoins;
    public DOTweenAnimation boxPopAnimation;
    public DOTweenAnimation doubleUpAnimation;
    public DOTweenAnimation doubleAdAnimation;
    public ParticleSystem openingFlash;
    public ParticleSystem openingFlashBang;
    public ParticleSystem glitter;
    public Image spinningShine;
    public Image shine;
  }
}
