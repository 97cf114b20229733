/*
 * Counterpart of topic subscription: logs the success flag and message Java sends once
 * unsubscribing from a notification topic completes.
 */
using UnityEngine;

namespace SydaTec
{
	public class NotificationUnSubscribeObserver : AndroidJavaProxy 
	{
		public NotificationUnSubscribeObserver ():base("in.co.cc.nsdk.network.observers.NotificationUnSubscribeObserver")	
		{
			Debug.Log ("NotificationUnSubscribeObserver constructor");
		}

		public void onTopicUnSubscribed(bool success , string message)
		{
			Debug.Log("onTopicUnSubscribed success:" + success + " message:" +message);
		}
	}
}
