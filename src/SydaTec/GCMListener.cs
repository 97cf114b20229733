/*
 * Handles incoming push-notification callbacks from Java and logs only their type and sender id.
 */
using UnityEngine;

namespace SydaTec
{
	public class GCMListener : AndroidJavaProxy
	{
		public  GCMListener() : base("in.co.cc.nsdk.gcm.GCMListener")
		{
			Debug.Log ("GCMListener constructor");
		}

		public void onNotificationRecieved(string type,string senderId,AndroidJavaObject b)
		{
			Debug.Log("GCMListener type:"+type+ " senderId:" +senderId);
		}
	}
}
