/*
 * Holds Inspector-assigned references for the surprise box purchase view: buy and close click
 * forwarders, box and delay objects, glitter particles and price text.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class BuySupriseBoxBinding : MonoBehaviour {
    public UIClickForwarder buyBoxButton;
    public UIClickForwarder closeButton;

    public GameObject boxGameObject;
    public GameObject delayStuff;

    public ParticleSystem glitterParticleSystem;

    public Text boxPriceText;
  }
}
