/*
 * Binds the welcome screen. The welcome and version labels get their text. The login, how-to-use,
 * create-account and help buttons each get a title and a command. The first three also take a
 * foreground color converted by NativeColor.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;
using DalveVel.Android.CustomControls;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class WelcomeViewBinder : CoreViewBinder<IWelcomeView, WelcomeViewModel>
    {
        public WelcomeViewBinder(IWelcomeView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IWelcomeView, WelcomeViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.WelcomeMessageLabel).To(vm => vm.WelcomeMessage);
            // For each button, ButtonTitle sets the label and the binding without For sets the tap
            // command. Each color goes through NativeColor before it reaches ForegroundColor.
            bindingSet.Bind(BindableView.LoginButton).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.LoginButtonCaption);
            bindingSet.Bind(BindableView.LoginButton).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.LoginButtonForegroundColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.LoginButton).To(vm => vm.ShowLoginCommand);
            bindingSet.Bind(BindableView.VersionLabel).To(vm => vm.VersionLabel);
            bindingSet.Bind(BindableView.HowToUseButton).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.VideoButtonCaption);
            bindingSet.Bind(BindableView.HowToUseButton).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.VideoButtonForegroundColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.CreateAccountButton).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.CreateAccountButtonCaption);
            bindingSet.Bind(BindableView.CreateAccountButton).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.CreateAccountButtonForegroundColor).WithConversion(MvxConverters.NativeColor);
            // The HowToUseButton and CreateAccountButton commands are bound after both buttons'
            // titles and colors, so each of these controls ends up with three bindings.
            bindingSet.Bind(BindableView.HowToUseButton).To(vm => vm.ShowHowToUseVideoCommand);
            bindingSet.Bind(BindableView.CreateAccountButton).To(vm => vm.ShowCreateAccountCommand);
            // HelpButton gets only a title and a command, with no color binding, so its color is
            // not driven by the view model.
            bindingSet.Bind(BindableView.HelpButton).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.WelcomeHelpButtonCaption);
            bindingSet.Bind(BindableView.HelpButton).To(vm => vm.ShowContactHelplineCommand);
        }
    }
}
