/*
 * Binds the login screen to LoginViewModel: email and password fields with their error labels, a
 * sign-in button and an underlined forgot-password link. It derives from CoreViewBinder directly,
 * so it declares its own email bindings. These are close to those in AccountViewBinder, but the
 * placeholder comes from EmailCaption. Each field's state property drives both its visual state
 * and, through VisualStateConverter, the visibility of its error label.
 */
using System;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.ViewModels;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Shared.Converters;
using DalveVel.Android.CustomControls;

namespace DalveVel.Shared.ViewBinders
{
    public class LoginViewBinder : CoreViewBinder<ILoginView, LoginViewModel>
    {
        public LoginViewBinder(ILoginView view) : base(view)
        {

        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ILoginView, LoginViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.WelcomeLabel).To(vm => vm.WelcomeMessage);
            bindingSet.Bind(BindableView.EmailAddress).To(vm => vm.Email);
            bindingSet.Bind(BindableView.EmailAddress).For(CustomBindableProperties.Placeholder()).To(vm => vm.EmailCaption);
            bindingSet.Bind(BindableView.EmailAddress).For(CustomBindableProperties.OnExit()).To(vm => vm.ValidateEmailCommand);
            bindingSet.Bind(BindableView.EmailAddress).For(CustomBindableProperties.VisualState()).To(vm => vm.EmailState);
            bindingSet.Bind(BindableView.EmailError).To(vm => vm.EmailError);
            bindingSet.Bind(BindableView.EmailError).For(CustomBindableProperties.Visibility()).To(vm => vm.EmailState).WithConversion(VisualStateConverter.Key);
            bindingSet.Bind(BindableView.EmailError).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ErrorColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.Password).To(vm => vm.Password);
            bindingSet.Bind(BindableView.Password).For(CustomBindableProperties.Placeholder()).To(vm => vm.PasswordCaption);
            // ValidatePasswordCommand is bound to both OnExit and EditorAction, so the password is
            // checked when focus leaves the field and when an editor action fires.
            bindingSet.Bind(BindableView.Password).For(CustomBindableProperties.OnExit()).To(vm => vm.ValidatePasswordCommand);
            bindingSet.Bind(BindableView.Password).For(CustomBindableProperties.VisualState()).To(vm => vm.PasswordState);
            bindingSet.Bind(BindableView.Password).For(CustomBindableProperties.EditorAction()).To(vm => vm.ValidatePasswordCommand);
            bindingSet.Bind(BindableView.PasswordError).To(vm => vm.PasswordError);
            bindingSet.Bind(BindableView.PasswordError).For(CustomBindableProperties.Visibility()).To(vm => vm.PasswordState).WithConversion(VisualStateConverter.Key);
            // The email error label uses ErrorColor, but the password error label takes its color
            // from PasswordDescriptionColor.
            bindingSet.Bind(BindableView.PasswordError).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.PasswordDescriptionColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.SignIn).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.SignInCaption);
            bindingSet.Bind(BindableView.SignIn).To(vm => vm.LoginCommand);
            // Sign-in visibility follows CanShowButton through the Visibility converter,
            // separately from the LoginCommand binding above.
            bindingSet.Bind(BindableView.SignIn).For(CustomBindableProperties.Visibility()).To(vm => vm.CanShowButton).WithConversion(MvxConverters.Visibility);
            // The link gets its underlined title from UnderlinedTitleConverter with the same
            // ("Arial", 14f) parameter used for the resend link on the forgot-password screen. Its
            // command binding is ShowForgotPasswordCommand.
            bindingSet.Bind(BindableView.ForgotPassword).For(CustomBindableProperties.AttributedTitle()).To(vm => vm.ForgotPasswordCaption).WithConversion(UnderlinedTitleConverter.Key, new Tuple<string, float>("Arial", 14f));
            bindingSet.Bind(BindableView.ForgotPassword).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ForgotPasswordForegroundColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.ForgotPassword).To(vm => vm.ShowForgotPasswordCommand);
        }
    }
}
