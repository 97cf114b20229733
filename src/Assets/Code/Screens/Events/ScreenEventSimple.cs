/*
 * Bases for screen events that carry no data and print their type name, including button-click
 * events.
 */
namespace Assets.Code.Screens.Events
{
    public abstract class ScreenEventSimple : ScreenEvent
    {
        public override string ToString() => $"[{GetType().Name}]";
    }
    public abstract class ScreenEventSimpleButtonClicked : ScreenEventSimple, ScreenButtonClickEvent {}
}
