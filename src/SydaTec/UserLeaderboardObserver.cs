/*
 * Logs the success flag and message that Java returns once a user leaderboard fetch completes.
 */
using UnityEngine;

namespace SydaTec
{
	public class UserLeaderBoardObserver : AndroidJavaProxy
	{
		public UserLeaderBoardObserver() : base("in.co.cc.nsdk.network.observers.UserLeaderBoardObserver")
		{
			Debug.Log("UserLeaderBoardObserver constructor");
		}

		public void onUserLeaderBoardFetched(bool success,string message)
		{
			Debug.Log("UserLeaderBoardObserver success:" + success + " message:" + message);
		}
	}
}
