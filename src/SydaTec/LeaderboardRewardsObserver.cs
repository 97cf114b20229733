/*
 * Receives the outcome of a leaderboard rewards request from Java through onSuccess or onFailure.
 * Each carries a message that is only logged, prefixed with the class name.
 */
using UnityEngine;

namespace SydaTec {
    public class LeaderboardRewardsObserver : AndroidJavaProxy {

        public LeaderboardRewardsObserver() : base( "com.beltarix.rewardsmodule.LeaderboardRewardsObserver" ) {
            Debug.Log( "LeaderboardRewardsObserver constructor" );
        }

        public void onSuccess( string message ) {
            Debug.Log( "LeaderboardRewardsObserver onSuccess " + message );

        }

        public void onFailure( string message ) {
            Debug.Log( "LeaderboardRewardsObserver onFailure " + message );
        }

    }

}
