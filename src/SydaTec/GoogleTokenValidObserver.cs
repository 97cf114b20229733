/*
 * Receives the Java result of a Google token verification and logs whether it succeeded, along
 * with any error text.
 */
using UnityEngine;

namespace SydaTec
{
	public class GoogleTokenValidObserver : AndroidJavaProxy {
		public GoogleTokenValidObserver ():base("in.co.cc.nsdk.network.observers.GoogleTokenValidObserver")	
		{
		Debug.Log ("GoogleTokenValidObserver constructor");
		}
		
		public void onTokenVerified(bool success , string error)
		{
			Debug.Log("onTokenVerified Success:" + success + "Error:" + error);
		}
	}
}
