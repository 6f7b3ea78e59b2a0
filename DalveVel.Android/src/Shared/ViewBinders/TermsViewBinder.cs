/*
 * Binds the terms-acceptance screen. The agree button gets a title and AgreeCommand, and the
 * header text comes from HeaderDetails. Both document buttons get titles, one shared foreground
 * color and their show commands. The same show commands are also handed to properties on the view
 * itself.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;
using DalveVel.Android.CustomControls;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class TermsViewBinder : CoreViewBinder<ITermsView, TermsViewModel>
    {
        public TermsViewBinder(ITermsView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ITermsView, TermsViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.Agree).To(vm => vm.AgreeCommand);
            // Binding BindableView itself, not a child control, passes the commands to the view's
            // TermsAndConditionsCommand and PrivacyPolicyCommand properties, which the view's own
            // code can then invoke.
            bindingSet.Bind(BindableView).For(vw => vw.TermsAndConditionsCommand).To(vm => vm.ShowTermsAndConditionsCommand);
            bindingSet.Bind(BindableView).For(vw => vw.PrivacyPolicyCommand).To(vm => vm.ShowPrivacyPolicyCommand);
            bindingSet.Bind(BindableView.TermsDetails).To(vm => vm.HeaderDetails);
            bindingSet.Bind(BindableView.TermsAndConditions).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.TermsAndConditionsButton);
            bindingSet.Bind(BindableView.PrivacyPolicy).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.PrivacyPolicyButton);
            // Both buttons read the single ButtonForegroundColor, so changing that value recolors
            // them together.
            bindingSet.Bind(BindableView.TermsAndConditions).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ButtonForegroundColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.PrivacyPolicy).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ButtonForegroundColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.TermsAndConditions).To(vm => vm.ShowTermsAndConditionsCommand);
            bindingSet.Bind(BindableView.PrivacyPolicy).To(vm => vm.ShowPrivacyPolicyCommand);
            bindingSet.Bind(BindableView.Agree).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.AgreeButton);
        }
    }
}
