/*
 * Logs the success flag and error text that Java reports once a notification fetch completes.
 */
using UnityEngine;

namespace SydaTec
{
	public class GetNotificaitonObserver : AndroidJavaProxy 
	{
		public GetNotificaitonObserver ():base("in.co.cc.nsdk.network.observers.GetNotificaitonObserver")	
		{
			Debug.Log ("GetNotificaitonObserver constructor");
		}

		public void onNotificationFetched(bool success , string error)
		{
			Debug.Log("onNotificationFetched success:" + success + " message:" +error);
		}
	}
}
