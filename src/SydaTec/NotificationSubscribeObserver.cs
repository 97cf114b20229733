/*
 * Receives the outcome of subscribing to a notification topic from Java and logs the success flag
 * with its message.
 */
using UnityEngine;

namespace SydaTec
{
	public class NotificationSubscribeObserver : AndroidJavaProxy 
	{
		public NotificationSubscribeObserver ():base("in.co.cc.nsdk.network.observers.NotificationSubscribeObserver")	
		{
			Debug.Log ("NotificationSubscribeObserver constructor");
		}

		public void onTopicSubscribed(bool success , string message)
		{
			Debug.Log("onTopicSubscribed success:" + success + " message:" +message);
		}
	}
}
