/*
 * Binds the home screen's today results view to TodayResultsViewModel, taking almost every value
 * from the nested CycleWheel object and its Center. Texts, colours and visibility go to child
 * controls, while the icons and the notification flag are set on the view itself. Colours pass
 * through the NativeColor converter and flags through the Visibility converter. The wheel control
 * receives its segments, cycle length and current day as separate properties.
 */
using Android.Content;
using Android.Content.Res;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Shared.Converters;
using DalveVel.Shared.CustomControls;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class TodayResultsViewBinder : CoreViewBinder<ITodayResultsView, TodayResultsViewModel>
    {
        public TodayResultsViewBinder(ITodayResultsView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ITodayResultsView, TodayResultsViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.CycleDay).To((vm) => vm.CycleWheel.DayLabel);
            // DayNumber feeds two targets: this label, after conversion by
            // CycleDayNumberConverter, and the wheel's CurrentDay further down without conversion,
            // so both change together.
            bindingSet.Bind(BindableView.CycleDayNumber).To((vm) => vm.CycleWheel.DayNumber).WithConversion(CycleDayNumberConverter.Key);
            bindingSet.Bind(BindableView.CycleDayLine).For(CustomBindableProperties.BackgroundColor()).To((vm) => vm.CycleWheel.DayColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView).For((vw) => vw.CycleWheelIcon).To((vm) => vm.CycleWheel.Center.Icon);
            bindingSet.Bind(BindableView).For((vw) => vw.NotificationIcon).To((vm) => vm.CycleWheel.NotificationIcon);
            bindingSet.Bind(BindableView.CycleWheelCaption).To((vm) => vm.CycleWheel.Center.Caption);
            bindingSet.Bind(BindableView.CycleWheelCaption).For(CustomBindableProperties.ForegroundColor()).To((vm) => vm.CycleWheel.Center.CaptionColor).WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.CycleWheelDivider).For(CustomBindableProperties.Visibility()).To((vm) => vm.CycleWheel.Center.ShowDivider).WithConversion(MvxConverters.Visibility);
            bindingSet.Bind(BindableView.CycleWheelDivider).For(CustomBindableProperties.BackgroundColor()).To((vm) => vm.CycleWheel.Center.DividerColor).WithConversion(MvxConverters.NativeColor);

            // The description's visibility is tied to ShowDivider, the same flag as the divider,
            // so the two are shown or hidden together.
            bindingSet.Bind(BindableView.CycleWheelDescription).For(CustomBindableProperties.Visibility()).To((vm) => vm.CycleWheel.Center.ShowDivider).WithConversion(MvxConverters.Visibility);
            bindingSet.Bind(BindableView.CycleWheelDescription).To((vm) => vm.CycleWheel.Center.Description);

            bindingSet.Bind(BindableView.NotificationCaption).For((vw) => vw.Text).To((vm) => vm.CycleWheel.Notification);
            bindingSet.Bind(BindableView.NotificationCaption).For(CustomBindableProperties.ForegroundColor()).To((vm) => vm.CycleWheel.NotificationColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.CycleWheel).For((vw) => vw.CycleSegments).To((vm) => vm.CycleWheel.Segments);
            bindingSet.Bind(BindableView.CycleWheel).For((vw) => vw.CycleLength).To((vm) => vm.CycleWheel.CycleLength);
            bindingSet.Bind(BindableView.CycleWheel).For((vw) => vw.CurrentDay).To((vm) => vm.CycleWheel.DayNumber);

            // Notification is a view property taking the ShowNotification flag, while
            // NotificationExpand's click runs ExpandNotificationViewCommand.
            bindingSet.Bind(BindableView).For((vw) => vw.Notification).To((vm) => vm.CycleWheel.ShowNotification);
			bindingSet.Bind(BindableView.NotificationExpand).For(CustomBindableProperties.Click()).To((vm)=>vm.ExpandNotificationViewCommand);
			// WheelInfo's ContentDescription carries CycleWheelString, giving accessibility
			// services a text for the wheel area.
			bindingSet.Bind(BindableView.WheelInfo).For((c)=>c.ContentDescription).To((TodayResultsViewModel vm)=>vm.CycleWheelString);
        }

	}
}
