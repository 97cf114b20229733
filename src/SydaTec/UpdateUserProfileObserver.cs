/*
 * Receives the Java result of a user-profile update and writes the success flag and message to the
 * Unity log.
 */
using UnityEngine;

namespace SydaTec
{
    public class UpdateUserProfileObserver : AndroidJavaProxy
    {
        public UpdateUserProfileObserver() : base("in.co.cc.nsdk.network.observers.UpdateUserProfileObserver")
        {
            Debug.Log("UpdateUserProfileObserver constructor");
        }

        public void onUserUpdated(bool success,string message)
        {
            Debug.Log("onUserUpdated success:" + success + " message:" + message);
        }
    }
}
