/*
 * Java calls onSuccess or onFailure with a message after a winner query. Both paths only log the
 * message, prefixed with the class name.
 */
using UnityEngine;

namespace SydaTec {
    public class IsWinnerObserver : AndroidJavaProxy {

        public IsWinnerObserver() : base( "com.beltarix.rewardsmodule.IsWinnerObserver" ) {
            Debug.Log( "IsWinnerObserver constructor" );
        }

        public void onSuccess( string message ) {
            Debug.Log( "IsWinnerObserver onSuccess " + message );

        }

        public void onFailure( string message ) {
            Debug.Log( "IsWinnerObserver onFailure " + message );
        }

    }

}
