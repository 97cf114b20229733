/*
 * Java calls onWebViewClosed when a reward web view closes, passing success, a result and the
 * user's point total as a string. All of them are logged.
 */
using UnityEngine;

namespace SydaTec
{
	public class WebViewListener : AndroidJavaProxy
	{
		public WebViewListener() : base("in.co.cc.nsdk.reward.WebViewListener")
		{
			Debug.Log ("WebViewListener");
		}

		public void onWebViewClosed(bool success,string result , string userTotalPoints)
		{
			Debug.Log("onWebViewClosed Succces: " + success + "result:" + result + " UserTotalPoints" + userTotalPoints);
		}
	}
}
