/*
 * Binds the calendar view to CalendarViewModel: the weekday list is set on the view itself and the
 * header control shows HeaderLabel.
 */
using Android.Content.Res;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
	public class CalendarViewBinder : CoreViewBinder<ICalendarView, CalendarViewModel>
	{

		public CalendarViewBinder(ICalendarView view) : base(view)
		{
		}

		protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICalendarView, CalendarViewModel> bindingSet)
		{
			// Targets the view itself, since WeekDays belongs to it and not to a child control.
			bindingSet.Bind(BindableView).For((vw) => vw.WeekDays).To((vm) => vm.WeekDays);
            bindingSet.Bind(BindableView.Header).To((vm) => vm.HeaderLabel);
		}
	}
}
