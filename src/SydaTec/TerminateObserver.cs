/*
 * Logs the success flag and message that Java returns when a terminate request completes.
 */
using UnityEngine;

namespace SydaTec
{
	public class TerminateObserver : AndroidJavaProxy
	{
		public TerminateObserver ():base("in.co.cc.nsdk.network.observers.TerminateObserver")	
		{
			Debug.Log ("TerminateObserver constructor");
		}

		public void onTerminated(bool success , string message)
		{
			Debug.Log("onTerminated success:" + success + " message:" +message);
		}
	}
}
