/*
 * Receives the outcome of a level-based winner query from Java through onSuccess or onFailure.
 * Each passes a message, which is logged with the class name.
 */
using UnityEngine;

namespace SydaTec {
    public class LevelBaseWinnerObserver : AndroidJavaProxy {

        public LevelBaseWinnerObserver() : base( "com.beltarix.rewardsmodule.LevelBaseWinnerObserver" ) {
            Debug.Log( "LevelBaseWinnerObserver constructor" );
        }

        public void onSuccess( string message ) {
            Debug.Log( "LevelBaseWinnerObserver onSuccess " + message );

        }

        public void onFailure( string message ) {
            Debug.Log( "LevelBaseWinnerObserver onFailure " + message );
        }

    }

}
