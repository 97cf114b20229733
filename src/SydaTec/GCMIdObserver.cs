/*
 * Receives a device id through a nested Java interface (the $ marks it as inner) and logs it.
 */
using UnityEngine;

namespace SydaTec
{
	public class GCMIdObserver : AndroidJavaProxy
	{
		public GCMIdObserver() : base("in.co.cc.nsdk.utils.GCMUtil$GCMIdObserver")
		{
			Debug.Log("GCMIdObserver constructor");
		}

		public void onGCMIdObtained(bool success,string id)
		{
			Debug.Log("GCMListener success:" + success + " Id:" + id);
		}
	}
}
