/*
 * Java calls onPhoneContactsUploaded after contacts are sent. The success flag and message are
 * written to the log, and nothing else is done.
 */
using UnityEngine;

namespace SydaTec
{
    public class UploadPhoneContactsObserver : AndroidJavaProxy
    {
        public UploadPhoneContactsObserver() : base("in.co.cc.nsdk.network.observers.UploadPhoneContactsObserver")
        {
            Debug.Log("UploadPhoneContactsObserver constructor");
        }

        public void onPhoneContactsUploaded(bool success,string message)
        {
            Debug.Log("onPhoneContactsUploaded success:" + success + " message:" + message);
        }
    }
}
