/*
 * Receives ad lifecycle callbacks from the Java interface named in the base constructor and logs
 * each event. onAdCreated also stores the created ad object in the static field ad, so each newly
 * created ad replaces the previous one for all instances.
 */
using UnityEngine;

namespace SydaTec
{
	public class AdCallback : AndroidJavaProxy {

		public static AndroidJavaObject ad;

		public AdCallback(): base("in.co.cc.nsdk.ad.AdCallback") {
			Debug.Log ("AdCallback constructor");
		}
		public void onAdLoaded(AndroidJavaObject v, AndroidJavaObject i) {
			Debug.Log ("AdCallback onAdLoaded");
		}

		public void onAdClicked(AndroidJavaObject v, AndroidJavaObject i) {
			Debug.Log ("AdCallback onAdClicked");
		}

		public void onNoAd(AndroidJavaObject v, AndroidJavaObject i) {
			Debug.Log ("AdCallback onNoAd");
		}

		public void onError(AndroidJavaObject v, AndroidJavaObject i) {
			// The error object may be null, in which case "null" is logged instead of calling
			// getMessage on it.
			Debug.Log ("AdCallback onError " + (i == null ? "null" : i.Call<string>("getMessage")));
		}

		public void onAdCreated(AndroidJavaObject v) {
			Debug.Log ("AdCallback onAdCreated");
			ad = v;
		}

		public void onAdClosed(AndroidJavaObject v) {
			Debug.Log ("AdCallback onAdClosed");
		}
	
	}
}
