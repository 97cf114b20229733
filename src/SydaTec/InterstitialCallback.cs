/*
 * Proxies the Java interstitial callback interface. Every handler is an empty virtual method, so
 * subclasses override only the events they need. The constructor only logs, and the static ad
 * field is shared across all instances.
 */
using UnityEngine;

namespace SydaTec
{
	public class InterstitialCallback : AndroidJavaProxy {
		public static AndroidJavaObject ad;

		public InterstitialCallback() : base ("in.co.cc.nsdk.ad.mediation.InterstitialCallback") {
			Debug.Log ("InterstitialCallback constructor");
		}

		public virtual void onShowAd(AndroidJavaObject map) {
		}

		public virtual void onAdRequestSend(AndroidJavaObject map) {
		}

		public virtual void onClosed(AndroidJavaObject map) {
		}

		public virtual void onAdClicked(AndroidJavaObject map) {
		}

		public virtual void onErrorReceived(AndroidJavaObject map) {
		}

		public virtual void onAdLoaded(AndroidJavaObject map) {
		}

		public virtual void onAdOpened(AndroidJavaObject map) {
		}
	}
}
