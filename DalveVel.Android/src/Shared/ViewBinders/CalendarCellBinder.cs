/*
 * Binds one calendar day cell to its BaseCalendarDataItemViewModel: the day label gets the number,
 * colour and accessibility text, while the image URL and the after-today flag are set on the cell
 * itself.
 */
using Android.Content.Res;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using AltaTra.Connect.Core.Helpers;
using Android.Graphics;

namespace DalveVel.Shared.ViewBinders
{
	public class CalendarCellBinder : CoreViewBinder<ICalendarCell, BaseCalendarDataItemViewModel>
	{
		public CalendarCellBinder(ICalendarCell cell) : base(cell)
		{
			
		}

		protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICalendarCell, BaseCalendarDataItemViewModel> bindingSet)
		{
			bindingSet.Bind(BindableView.DayLabel).To((vm) => vm.DayNumber);
			bindingSet.Bind(BindableView).For((vw) => vw.ImageUrl).To((vm) => vm.ImageUrl);
            bindingSet.Bind(BindableView).For((vw) => vw.IsAfterToday).To((vm) => vm.IsAfterToday);
			// The NativeColor converter turns the view model's TextColor into a platform colour
			// before it reaches the label's ForegroundColor.
			bindingSet.Bind(BindableView.DayLabel).For(CustomBindableProperties.ForegroundColor()).To((vm) => vm.TextColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.DayLabel).For((c)=>c.ContentDescription).To((BaseCalendarDataItemViewModel vm) =>vm.AccessibilityIdentifierWithImageUrl);
		}
	}
}
