/*
 * Holds Inspector-assigned references for a coin transfer display: amount text, spinning shine and
 * coin pool.
 */
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class CoinTransferBinding : MonoBehaviour {
    public Text amount;
    public RectTransform spinningShine;
    public CoinPool coinPool;
  }
}
