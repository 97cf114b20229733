/*
 * Logs the success flag and message that Java passes back once an app-delete request finishes.
 */
using UnityEngine;

namespace SydaTec
{
    public class DeleteAppObserver : AndroidJavaProxy
    {
        public DeleteAppObserver() : base("in.co.cc.nsdk.network.observers.DeleteAppObserver")
        {
            Debug.Log("DeleteAppObserver constructor");
        }

        public void onAppDeleted(bool success,string message)
        {
            Debug.Log("onAppDeleted success:" + success + " message:" + message);
        }
    }
}
