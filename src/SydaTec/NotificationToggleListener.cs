/*
 * Java reports a notification on/off change here: whether the call succeeded, whether
 * notifications are now enabled, and a message. All three are logged.
 */
using UnityEngine;

namespace SydaTec
{
	public class NotificationToggleListener : AndroidJavaProxy 
	{
		public NotificationToggleListener ():base("in.co.cc.nsdk.network.observers.NotificationToggleListener")	
		{
			Debug.Log ("NotificationToggleListener constructor");
		}

		public void onNotificationToggle(bool success , bool isEnable,string message)
		{
			Debug.Log("onNotificationToggle success:" + success +" isEnable "  + isEnable +" message:" +message);
		}
	}
}
