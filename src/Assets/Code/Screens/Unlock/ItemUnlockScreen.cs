/*
 * A purchase screen for one item or all content. Its buttons stay hidden until a price source
 * reports a product.
 */
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class ItemUnlockScreen : Screen, IHasBuyWholeGameButton {
    [SerializeField] protected UIClickForwarder _buyOneItem;
    [SerializeField] protected UIClickForwarder _buyAllContent;

    [SerializeField] protected Text oneItemPrice, allContentPrice;

    [SerializeField]
    GameObject[] noAdsObjectsToEnable;

    [SerializeField]
    GameObject[] noAdsObjectsToDisable;

    Option<ISubscription> oneItemPriceSubscription = F.none<ISubscription>();
    Option<ISubscription> allContentPriceSubscription = F.none<ISubscription>();
    public UIClickForwarder buyOneItem { get { return _buyOneItem; } }
    public UIClickForwarder buyAllContent { get { return _buyAllContent; } }

    /// <summary>
    /// Both buy buttons start hidden with empty prices; setPrice reveals them later.
    /// </summary>
    protected override void init() {
      base.init();
      _buyOneItem.gameObject.SetActive(false);
      _buyAllContent.gameObject.SetActive(false);
      oneItemPrice.text = allContentPrice.text = "";
    }

    public virtual bool hasActiveButtons =>
      _buyOneItem.gameObject.activeSelf || _buyAllContent.gameObject.activeSelf;

    public void setItemPrice(IPrefStoredPurchase purchase) {
      setPrice(purchase, _buyOneItem, oneItemPrice, ref oneItemPriceSubscription);
    }

    public void setAllContentPrice(IPrefStoredPurchase purchase) {
      setPrice(purchase, _buyAllContent, allContentPrice, ref allContentPriceSubscription);
    }

    /// <summary>
    /// Cancels the previous price subscription before subscribing again, so repeated calls leave
    /// only one. Taking the field by ref lets the next call find it. The button shows only while
    /// product details exist, and the text holds the price or is empty.
    /// </summary>
    public static void setPrice(
      IPrefStoredPurchase purchase, Component button, Text text,
      ref Option<ISubscription> subscriptionOpt
    ) {
      foreach (var sub in subscriptionOpt) sub.unsubscribe();
      subscriptionOpt = purchase.details.subscribe(skuOpt => {
        button.gameObject.SetActive(skuOpt.isSome);
        text.text = skuOpt.fold("", sku => sku.price);
      }).some();
    }

    /// <summary>
    /// Switches the two object sets, showing one and hiding the other.
    /// </summary>
    public void disableNoAds() {
      foreach (var go in noAdsObjectsToEnable) {
        go.SetActive(true);
      }

      foreach (var go in noAdsObjectsToDisable) {
        go.SetActive(false);
      }
    }
  }
}
