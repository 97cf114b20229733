/*
 * Base for car selection screens: subclasses push chosen cars into _carClick, and others observe
 * them read-only through carClick.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens
{
    public abstract class CarSelectScreenBase : ForwardedScreen
    {
        public Observable<CarsSkinModel> carClick => _carClick;
        
        protected readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();
    }
}
