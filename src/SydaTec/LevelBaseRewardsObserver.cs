/*
 * Receives the result of a level-based rewards request from Java as onSuccess or onFailure with a
 * message string. It logs the message with the class name as a prefix.
 */
using UnityEngine;

namespace SydaTec {
    public class LevelBaseRewardsObserver : AndroidJavaProxy {

        public LevelBaseRewardsObserver() : base( "com.beltarix.rewardsmodule.LevelBaseRewardsObserver" ) {
            Debug.Log( "LevelBaseRewardsObserver constructor" );
        }

        public void onSuccess( string message ) {
            Debug.Log( "LevelBaseRewardsObserver onSuccess " + message );

        }

        public void onFailure( string message ) {
            Debug.Log( "LevelBaseRewardsObserver onFailure " + message );
        }
    }
}
