/*
 * Java reports an achievement unlock here, and only the success flag and response string are
 * logged.
 */
using UnityEngine;

namespace SydaTec
{
	public class UnlockObserver : AndroidJavaProxy 
	{
		public UnlockObserver ():base("in.co.cc.nsdk.network.observers.achievemnts.UnlockObserver")	
		{
			Debug.Log ("UnlockObserver constructor");
		}

		public void onUnlocked(bool success ,AndroidJavaObject a,string response)
		{
			Debug.Log("onUnlocked success:" + success + " response:" +response);
		}
	}
}
