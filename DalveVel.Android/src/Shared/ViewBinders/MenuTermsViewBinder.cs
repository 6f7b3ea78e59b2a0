/*
 * Binds the menu's two legal-document buttons, each taking a title through ButtonTitle and a show
 * command from the view model.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class MenuTermsViewBinder : CoreViewBinder<IMenuTermsView, MenuTermsViewModel>
    {
        public MenuTermsViewBinder(IMenuTermsView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IMenuTermsView, MenuTermsViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.TermsAndConditions).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.TermsAndConditionsButton);
            bindingSet.Bind(BindableView.PrivacyPolicy).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.PrivacyPolicyButton);
            // Without For, the command goes to the button's default target, so tapping it runs
            // ShowTermsAndConditionsCommand; the title binding above stays in place on the same
            // control.
            bindingSet.Bind(BindableView.TermsAndConditions).To(vm => vm.ShowTermsAndConditionsCommand);
            bindingSet.Bind(BindableView.PrivacyPolicy).To(vm => vm.ShowPrivacyPolicyCommand);
        }
    }
}
