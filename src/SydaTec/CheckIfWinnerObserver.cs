/*
 * Receives the Java result of a winner check. onSuccess carries no data, while onFailure gets
 * start and end dates and a remaining time, of which only the fact of failure is logged.
 */
using UnityEngine;

namespace SydaTec {
    public class CheckIfWinnerObserver : AndroidJavaProxy {

        public CheckIfWinnerObserver() : base( "com.beltarix.rewardsmodule.CheckIfWinnerObserver" ) {
            Debug.Log( "CheckIfWinnerObserver constructor" );
        }

        public void onSuccess() {
            Debug.Log( "CheckIfWinnerObserver onSuccess" );
            
        }

        public void onFailure( string startDate, string endDate, long remainingTime ) {
            Debug.Log( "CheckIfWinnerObserver onFailure" );
        }

    }

}
