/*
 * Binds the cycle-information screen: captions and button texts come from view model strings, and
 * tapping the last-period or current-cycle rows runs the matching command.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class MyCycleInformationViewBinder : CoreViewBinder<IMyCycleInformationView, MyCycleInformationViewModel>
    {
        public MyCycleInformationViewBinder(IMyCycleInformationView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IMyCycleInformationView, MyCycleInformationViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.CycleLengthNotice)
                .To(vm => vm.CycleLengthNotice);
            bindingSet.Bind(BindableView.LastPeriodCaption)
                .To(vm => vm.LastPeriodCaption);
            // The current-cycle controls read the view model's CycleLength properties:
            // CurrentCycleCaption shows CycleLengthCaption and CurrentCycleButton shows
            // CycleLengthTitle.
            bindingSet.Bind(BindableView.CurrentCycleCaption)
                .To(vm => vm.CycleLengthCaption);
            bindingSet.Bind(BindableView.LastPeriodButton)
                .To(vm => vm.LastPeriodTitle);
            bindingSet.Bind(BindableView.CurrentCycleButton)
                .To(vm => vm.CycleLengthTitle);
            // Clicks go to the row views, not to the buttons whose text is bound above.
            bindingSet.Bind(BindableView.LastPeriodView)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.ShowhowLastPeriodCommand);
            bindingSet.Bind(BindableView.CurrentCycleView)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.ShowCycleLengthCommand);
        }
    }
}
