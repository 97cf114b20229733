/*
 * Screen-change intent that carries the world to buy; ToString shows the intent's name with that
 * world.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens
{
    public class BuyWorldIntent : IScreenChangeIntent
    {
        public readonly WorldModel world;

        public BuyWorldIntent(WorldModel world)
        {
            this.world = world;
        }

        public override string ToString() => $"{nameof(BuyWorldIntent)}[{world}]";
    }
}
