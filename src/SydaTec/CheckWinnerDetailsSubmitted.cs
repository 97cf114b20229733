/*
 * Java calls onWinnerDetailsSubmitted with whether the winner's details were submitted, and the
 * flag is only logged.
 */
using UnityEngine;

namespace SydaTec {
    public class CheckWinnerDetailsSubmitted : AndroidJavaProxy {

        public CheckWinnerDetailsSubmitted() : base( "com.beltarix.rewardsmodule.CheckWinnerDetailsSubmitted" ) {
            Debug.Log( "CheckWinnerDetailsSubmitted constructor" );
        }

        public void onWinnerDetailsSubmitted( bool success ) {
            Debug.Log( "CheckWinnerDetailsSubmitted onWinnerDetailsSubmitted " + success );
            
        }

    }

}
