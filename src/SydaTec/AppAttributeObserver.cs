/*
 * Receives the Java-side callback reporting whether app attributes were fetched, and only logs the
 * success flag and error text.
 */
using UnityEngine;

namespace SydaTec
{
	public class AppAttributeObserver : AndroidJavaProxy 
	{
		public AppAttributeObserver ():base("in.co.cc.nsdk.network.observers.AppAttributeObserver")	
		{
			Debug.Log ("AppAttributeObserver");
		}
		
		public void onAppAttributeFetched( bool success,string error)
		{
			Debug.Log("onAppAttributeFetched success:" + success + " error:" +error);
		}
	}
}
