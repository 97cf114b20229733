/*
 * Proxies the Java video callback interface. Each event, from request and download through start,
 * completion, skip and close, arrives as a map object and does nothing until a subclass overrides
 * its virtual handler. The static ad field is shared by all instances.
 */
using UnityEngine;

namespace SydaTec
{
	public class VideoCallback : AndroidJavaProxy {
		public static AndroidJavaObject ad;

		public VideoCallback(): base("in.co.cc.nsdk.ad.mediation.VideoCallback"){
			Debug.Log ("VideoCallback constructor");
		}

		public virtual void onShowVideo(AndroidJavaObject map) {
		}

		public virtual void onAdRequestSend(AndroidJavaObject map) {
		}

		public virtual void onDownloadCompleted(AndroidJavaObject map) {
		}

		public virtual void onAdFinished(AndroidJavaObject map) {
		}

		public virtual void onClosed(AndroidJavaObject map) {
		}

		public virtual void onErrorReceived(AndroidJavaObject map) {
		}

		public virtual void onAdStarted(AndroidJavaObject map) {
		}

		public virtual void onAdCompleted(AndroidJavaObject map) {
		}

		public virtual void onAdSkipped(AndroidJavaObject map) {
		}
	}
}
