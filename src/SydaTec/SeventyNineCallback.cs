/*
 * Implements a Java video-ad interface with no-argument callbacks. Java calls them as an ad
 * starts, reaches the quarter, half and three-quarter viewing marks, finishes, closes, is clicked,
 * allows skipping or hits an error. Each callback only logs.
 */
using UnityEngine;

namespace SydaTec
{
	public class SeventyNineCallback : AndroidJavaProxy 
	{
		public SeventyNineCallback ():base("in.co.cc.nsdk.ad.seventynine.SeventyNineCallback")	
		{
			Debug.Log ("SeventyNineCallback constructor");
		}


		public void onAdStarted()
		{
			Debug.Log("onAdStarted");
		}

		public void onVideoView25()
		{
			Debug.Log("onVideoView25 ");
		}
		
		public void onVideoView50()
		{
			Debug.Log("onVideoView50");
		}

		public void onVideoView75()
		{
			Debug.Log("oonVideoView75");
		}

		public void onAdFinished()
		{
			Debug.Log("onAdFinished");
		}

		public void onClosed()
		{
			Debug.Log("onClosed");
		}

		public void onAdClicked()
		{
			Debug.Log("onAdClicked");
		}
		
		public void onSkipEnabled()
		{
			Debug.Log("onSkipEnabled");
		}

		public void onErrorReceived()
		{
			Debug.Log("onErrorReceived");
		}

	}
}
