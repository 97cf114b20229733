/*
 * Turns the refill panel's buttons into screen events. The close button pushes a back event. The
 * free, buy and watch-video buttons each push a refill event carrying the matching mode.
 */
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Screens.Forwarded
{
    public class RefillEnergyScreen : Screen
    {
        public GasRefillPanelBinding gasRefillPanel;
        protected override void init() {
            gasRefillPanel.closeButton.uiClick().subscribe(_ => eventStream.push(ScreenEventBackClicked.once));
            gasRefillPanel.freeRefill.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(ScreenEventRefillClicked.Mode.Free)));
            gasRefillPanel.buyRefill.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(ScreenEventRefillClicked.Mode.Buy)));
            gasRefillPanel.watchVideo.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(ScreenEventRefillClicked.Mode.WatchAd)));
        }
    }
}
