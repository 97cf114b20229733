/*
 * Logs the success flag and message that Java returns after a notification has been pushed through
 * the bridge.
 */
using UnityEngine;

namespace SydaTec
{
	public class PostNotificationObserver : AndroidJavaProxy {

		public PostNotificationObserver ():base("in.co.cc.nsdk.network.observers.PostNotificationObserver")	
		{
			Debug.Log ("PostNotificationObserver constructor");
		}
		
		public void onNotificationPushed(bool success , string message)
		{
			Debug.Log("onNotificationPushed success:" + success + " message:" + message );
		}
	
	}
}
