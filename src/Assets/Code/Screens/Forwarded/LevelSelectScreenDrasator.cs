/*
 * Level select screen with one extra click forwarder field for the leaderboard.
 */
namespace Assets.Code.Screens.Forwarded
{
    public class LevelSelectScreenDrasator : LevelSelectScreen
    {
        public com.beltelor.TLPLib.Components.UIClickForwarder leaderboardForwarder;
    }
}
