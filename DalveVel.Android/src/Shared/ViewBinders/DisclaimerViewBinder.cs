/*
 * Connects the disclaimer screen's welcome label, disclaimer text and leaflet button to
 * DisclaimerViewModel properties and a command, all declared in AddBindings.
 */
using Android.Content.Res;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Styling;
using AltaTra.Connect.Core.Helpers;
using Java.Lang;
using DalveVel.Core.ViewModels.Disclaimer;

namespace DalveVel.Shared.ViewBinders
{
    public class DisclaimerViewBinder : CoreViewBinder<IDisclaimerView, DisclaimerViewModel>
    {
        /// <summary>
        /// The view goes to the CoreViewBinder base, which exposes it as BindableView for the
        /// bindings below.
        /// </summary>
        public DisclaimerViewBinder(IDisclaimerView view) : base(view)
        {
        }

        /// <summary>
        /// The lambdas name DisclaimerViewModel explicitly. The leaflet button takes its title and
        /// its command from the view model.
        /// </summary>
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IDisclaimerView, DisclaimerViewModel> bindingSet)
        {
            // Both text bindings name no For property, so each uses the control's default binding
            // target.
            bindingSet.Bind(BindableView.WelcomeLabel).To((DisclaimerViewModel vm) => vm.WelcomeMessage);
            bindingSet.Bind(BindableView.DisclaimerText).To((DisclaimerViewModel vm) => vm.Disclaimer);
            
            // The title goes through the custom ButtonTitle property, since the button's default
            // target carries the command bound next.
            bindingSet.Bind(BindableView.ReadLeaftlet).For(CustomBindableProperties.ButtonTitle()).To((DisclaimerViewModel vm) => vm.DisclaimerButton);
            bindingSet.Bind(BindableView.ReadLeaftlet).To((DisclaimerViewModel vm) => vm.DisclaimerCommand);
        }
    }
}
