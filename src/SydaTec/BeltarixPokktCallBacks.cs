/*
 * Implements the Java ad-video interface named in the base constructor, and Java calls these
 * methods by name as download and playback events happen. Each method only writes a log line and
 * changes no state.
 */
using UnityEngine;

namespace SydaTec
{
	public class BeltarixPokktCallBacks : AndroidJavaProxy 
	{
		public BeltarixPokktCallBacks ():base("in.co.cc.nsdk.ad.pokkt.BeltarixPokktCallBacks")	
		{
			Debug.Log ("BeltarixPokktCallBacks constructor");
		}

		public void onDownloadCompleted(float v)
		{
			Debug.Log("onDownloadCompleted :" + v );
		}
		
		public void onDownloadFailed(string s)
		{
			Debug.Log("onDownloadFailed :" + s);
		}
		public void onVideoClosed(bool b)
		{
			Debug.Log("onVideoClosed :" + b);
		}
		public void onVideoCompleted()
		{
			Debug.Log("onVideoCompleted");
		}
		public void onVideoDisplayed()
		{
			Debug.Log("onVideoDisplayed");
		}
		public void onVideoGratified(AndroidJavaObject videoResponse)
		{
			Debug.Log("onVideoGratified");
		}
		public void onVideoSkipped()
		{
			Debug.Log("onVideoSkipped :" );
		}


	}
}
