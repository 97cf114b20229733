/*
 * Logs the success flag and the nearby-data string that Java hands back after a nearby lookup.
 */
using UnityEngine;

namespace SydaTec
{
	public class NearByObserver : AndroidJavaProxy
	{
		public NearByObserver ():base("in.co.cc.nsdk.network.observers.NearByObserver")	
		{
			Debug.Log ("NearByObserver constructor");
		}

		public void onNearByFetched(bool success, string nearByData)
		{
		Debug.Log("NearByObserver success:" + success + " message:" + nearByData);
		}
	}
}
