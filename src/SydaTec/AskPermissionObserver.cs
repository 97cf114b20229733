/*
 * Turns a Java permission-request result into a C# event: Java calls onAskPermission and the flag
 * is passed on to any subscribers.
 */
using UnityEngine;

namespace SydaTec {
    public class AskPermissionObserver : AndroidJavaProxy {

        public delegate void AskPermission( bool success );

        public event AskPermission onAskPermissionCalled;

        public AskPermissionObserver() : base( "in.co.cc.nsdk.network.observers.AskPermissionObserver" ) {
            Debug.Log( "AskPermissionObserver constructor" );
        }

        public void onAskPermission( bool success ) {
            // With no subscriber the event is null, so the result is dropped.
            if ( onAskPermissionCalled != null )
                onAskPermissionCalled( success );
        }
    }
}
