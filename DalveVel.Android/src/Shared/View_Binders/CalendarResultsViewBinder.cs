/*
 * Binds the calendar results view to CalendarResultsViewModel, reading most values through its
 * nested TagViewModel. These are the tag header colour, the tag list, the cycle day, the
 * second-day-peak caption and the test result. The view itself receives Source and WeekDays. The
 * date label is converted from SelectedDateData.Date by TagDateValueConverter.
 */
using Android.Views;
using Android.Widget;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Shared.Converters;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.View_Binders
{
    public class CalendarResultsViewBinder : CoreViewBinder<ICalendarResultsView, CalendarResultsViewModel>
    {
        public CalendarResultsViewBinder(ICalendarResultsView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICalendarResultsView, CalendarResultsViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.TagHeader)
              .For(CustomBindableProperties.BackgroundColor())
              .To(vm => vm.TagViewModel.TagHeaderColor)
              .WithConversion(MvxConverters.NativeColor);

            // Binding BindableView itself rather than a child control sets the view's own Source
            // property from TagViewModel.Tags.
            bindingSet.Bind(BindableView)
                .For(src => src.Source)
                .To(vm => vm.TagViewModel.Tags);

            bindingSet.Bind(BindableView.Date)
                .To(vm => vm.SelectedDateData.Date)
                .WithConversion(new TagDateValueConverter());

            bindingSet.Bind(BindableView.CycleDay)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.TagViewModel.ShouldShowCycleDay)
                .WithConversion(MvxConverters.Visibility);

            bindingSet.Bind(BindableView.CycleDay)
                .To(vm => vm.TagViewModel.CycleDayNo);

            // Visibility here comes from ShouldShow2ndDayPeakWhenExpanded on the outer view model,
            // while the caption text below comes from TagViewModel.
            bindingSet.Bind(BindableView.SecondDayPeak)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.ShouldShow2ndDayPeakWhenExpanded)
                .WithConversion(MvxConverters.Visibility);

            bindingSet.Bind(BindableView.SecondDayPeak)
                .To(vm => vm.TagViewModel.SecondDayPeakCaption);

            bindingSet.Bind(BindableView.Fertility)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.TagViewModel.ShouldShowTestResult)
                .WithConversion(MvxConverters.Visibility);

            bindingSet.Bind(BindableView.Fertility)
                .To(vm => vm.TagViewModel.TestResult);

            // WeekDays, like Source, is a property on the view itself rather than on one of its
            // controls.
            bindingSet.Bind(BindableView)
                .For(src => src.WeekDays)
                .To(vm => vm.WeekDays);

            bindingSet.Bind(BindableView.Header)
                .To(vm => vm.HeaderLabel);

        }
    }
}
