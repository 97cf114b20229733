/*
 * Forwarder for the level select screen that takes its prefab from the world's binding. It relays
 * each levelStart value from the current screen to subscribers of levelClick.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens
{
    public class LevelSelectScreenForwarder : ScreenForwarder<LevelSelectScreen> {
        
        protected override LevelSelectScreen getScreen(WorldModel world)
        {
            return world.binding.levelSelectScreenPrefab;
        }
        
        protected override string screenName => "Level Select";

        /// <summary>
        /// Re-pushes every level id the current screen emits into _levelClick.
        /// </summary>
        protected override ISubscription initScreen() => currentScreen.levelStart.subscribe(_levelClick.push);
        
        public Observable<LevelId> levelClick => _levelClick;	
        
        readonly Subject<LevelId> _levelClick = new Subject<LevelId>();
    }
}
