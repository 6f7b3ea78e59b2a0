/*
 * Binds the forgot-password screen. It inherits the shared email bindings from AccountViewBinder
 * and adds two text labels, an underlined resend link and a reset button. Both buttons are bound
 * to SendResetPasswordCommand and are shown or hidden together through CanShowButton.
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
    public class ForgotPasswordViewBinder : AccountViewBinder<IForgotPasswordView, ForgotPasswordViewModel>
    {
        public ForgotPasswordViewBinder(IForgotPasswordView view) : base(view)
        {

        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IForgotPasswordView, ForgotPasswordViewModel> bindingSet)
        {
			// This call must stay, so that the email text, placeholder, on-exit validation and
			// error label bindings from AccountViewBinder are added to this set.
			base.AddBindings(bindingSet);
			bindingSet.Bind(BindableView.ForgotPassword1).To(vm => vm.ForgotPasswordWelcome);
			bindingSet.Bind(BindableView.ForgotPassword2).To(vm => vm.ForgotPasswordReset);
			// Together with the inherited OnExit binding, this runs email validation both when
			// focus leaves the field and on an editor action.
			bindingSet.Bind(BindableView.EmailAddress).For(CustomBindableProperties.EditorAction()).To(vm => vm.ValidateEmailCommand);
			// The tuple of "Arial" and 14f is passed to UnderlinedTitleConverter as its converter
			// parameter.
			bindingSet.Bind(BindableView.ResendLink).For(CustomBindableProperties.AttributedTitle()).To(vm => vm.ResendLink).WithConversion(UnderlinedTitleConverter.Key, new Tuple<string, float>("Arial", 14f));
			bindingSet.Bind(BindableView.ResendLink).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ResendLinkForegroundColor).WithConversion(MvxConverters.NativeColor);
			bindingSet.Bind(BindableView.ResendLink).For(CustomBindableProperties.Visibility()).To(vm => vm.CanShowButton).WithConversion(MvxConverters.Visibility);
			bindingSet.Bind(BindableView.ResendLink).To(vm => vm.SendResetPasswordCommand);
			bindingSet.Bind(BindableView.ResetPassword).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.ResetPassword);
			bindingSet.Bind(BindableView.ResetPassword).For(CustomBindableProperties.Visibility()).To(vm => vm.CanShowButton).WithConversion(MvxConverters.Visibility);
			bindingSet.Bind(BindableView.ResetPassword).To(vm => vm.SendResetPasswordCommand);
		}
    }
}
