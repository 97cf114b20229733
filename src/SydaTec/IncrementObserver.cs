/*
 * Java reports an achievement increment here, and only the success flag and response string are
 * logged.
 */
using UnityEngine;

namespace SydaTec
{
	public class IncrementObserver : AndroidJavaProxy 
	{
		public IncrementObserver ():base("in.co.cc.nsdk.network.observers.achievemnts.IncrementObserver")	
		{
			Debug.Log ("IncrementObserver constructor");
		}

		public void onIncremented(bool success ,AndroidJavaObject a,string response)
		{
			Debug.Log("onIncremented success:" + success + " response:" +response);
		}
	}
}
