using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;
using MvvmCross.Bindings.BindingContext;
using DalveVel.Core.ViewModels.Hints;

#if __IOS__
using CoreGraphics;
using UIKit;
#endif

namespace DalveVel.Shared.ViewBinders
{
    public class CalendarHintViewBinder : CoreViewBinder<ICalendarHintView, CalendarHintViewModel>
    {
        #region Constructors
        public CalendarHintViewBinder(ICalendarHintView view)
            : base(view)
        {
        }
        #endregion

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICalendarHintView, CalendarHintViewModel> bindingSet)
        {
            
        }
    }
}
