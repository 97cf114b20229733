/*
 * Receives the result of a user-profile fetch from Java and logs the success flag and error text.
 */
using UnityEngine;

namespace SydaTec
{
	public class UserProfileObserver : AndroidJavaProxy
	{
		public UserProfileObserver() : base("in.co.cc.nsdk.network.observers.UserProfileObserver")
		{
			Debug.Log ("UserProfileObserver");
		}

		public void onUserFetched(bool success, string error)
		{
			Debug.Log("onUserFetched callback Called " + success + "error:" + error);
		}
	}
}
