/*
 * Carries the Java API-initialisation result into C#. onApiInit logs the flag and message, then
 * raises onApiInitCalled so subscribers can continue once initialisation is done.
 */
using UnityEngine;
using com.beltelor.TLPLib.Android;

namespace SydaTec {
    public class InitApiObserver : JavaProxy {

        public delegate void ApiInit( bool success, string message );

        public event ApiInit onApiInitCalled;

        public InitApiObserver() : base( "in.co.cc.nsdk.network.observers.InitApiObserver" ) {
            Debug.Log( "InitApiObserver constructor" );
        }

        public void onApiInit( bool success, string message ) {
            Debug.Log( "onAPiInit success:" + success + " message:" + message );

            // Raising a null event would throw, so this is skipped when nothing has subscribed.
            if ( onApiInitCalled != null )
                onApiInitCalled( success, message );
        }
    }
}
