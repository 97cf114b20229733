/*
 * Screen-change intent with no data; the private constructor leaves the static instance as the
 * only object.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens
{
    public class DefaultIntent : IScreenChangeIntent
    {
        public static readonly DefaultIntent instance = new DefaultIntent();

        private DefaultIntent() {}

        public override string ToString() => "DefaultIntent";
    }
}
