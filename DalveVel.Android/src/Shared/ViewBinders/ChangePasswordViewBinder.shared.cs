using Android.Animation;
using Android.Views.Animations;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels;
using DalveVel.Android.CustomControls;
using DalveVel.Core.CustomControls.PasswordStrength;
using Java.Lang;
using MvvmCross.Bindings.BindingContext;
using DalveVel.Shared.CustomControls;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Android.Helpers;
using Android.Util;


#if __IOS__
using CoreGraphics;
using UIKit;
#endif

#if __ANDROID__
using Android.Graphics;
#endif

namespace DalveVel.Shared.ViewBinders
{
    public class ChangePasswordViewBinder : CoreViewBinder<IChangePasswordView, ChangePasswordViewModel>
    {
        #region Constructor
        public ChangePasswordViewBinder(IChangePasswordView view)
            : base(view)
        {
        }
        #endregion

        #region Bindings
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IChangePasswordView, ChangePasswordViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.WelcomeMessage)
                       .To(vm => vm.ChangePasswordTitle);

            bindingSet.Bind(BindableView.WelcomeMessage)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.TitleColor)
                .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.PasswordTipsLabel)
            .To(vm => vm.StrongPasswordTipButtonText);

            bindingSet.Bind(BindableView.PasswordTipsLabel)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.ShowPasswordTipsModalCommand);

            // New password group 
            bindingSet.Bind(BindableView.NewPassword)
            .For(CustomBindableProperties.Placeholder())
            .To(vm => vm.NewPasswordPlaceholder);

            bindingSet.Bind(BindableView.NewPassword)
                .For(CustomBindableProperties.OnExit())
                .To(vm => vm.ValidateNewPasswordCommand);

            bindingSet.Bind(BindableView.NewPassword)
            .To(vm => vm.NewPassword);

            bindingSet.Bind(BindableView.NewPassword)
                .For(CustomBindableProperties.VisualState())
                .To(vm => vm.NewPasswordState);

            bindingSet.Bind(BindableView.PasswordInformation)
                .To(vm => vm.PasswordStrength)
                .WithConversion(MvxConverters.PasswordStrengthToHintText);

            bindingSet.Bind(BindableView.NewPasswordError)
                .To(vm => vm.PasswordStrength)
                .WithConversion(MvxConverters.PasswordStrengthToHintText);

            bindingSet.Bind(BindableView.PasswordInformation)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.PasswordStrength)
                .WithConversion(MvxConverters.PasswordStrengthToColor);

            bindingSet.Bind(BindableView.NewPasswordError)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.PasswordStrength)
                .WithConversion(MvxConverters.PasswordStrengthToColor);

            // Repeat password group 
            bindingSet.Bind(BindableView.RepeatNewPassword)
            .For(CustomBindableProperties.Placeholder())
            .To(vm => vm.RepeatNewPasswordPlaceholder);

            bindingSet.Bind(BindableView.RepeatNewPassword)
                .For(CustomBindableProperties.OnExit())
                .To(vm => vm.ValidateNewPasswordCommand);

            bindingSet.Bind(BindableView.RepeatNewPassword)
            .To(vm => vm.RepeatNewPassword);

            bindingSet.Bind(BindableView.RepeatNewPassword)
            .For(CustomBindableProperties.VisualState())
            .To(vm => vm.RepeatNewPasswordState);

            bindingSet.Bind(BindableView.RepeatNewPasswordError)
                .To(vm => vm.RepeatNewPasswordError);

            bindingSet.Bind(BindableView.RepeatNewPasswordError)
            .For(CustomBindableProperties.Visibility())
            .To(vm => vm.RepeatNewPasswordState)
            .WithConversion(VisualStateConverter.Key, null);

            bindingSet.Bind(BindableView.RepeatNewPasswordError)
            .For(CustomBindableProperties.ForegroundColor())
            .To(vm => vm.RepeatNewPasswordDescriptionColor)
            .WithConversion(MvxConverters.NativeColor);

            // Current password group
            bindingSet.Bind(BindableView.CurrentPassword)
             .For(CustomBindableProperties.Placeholder())
             .To(vm => vm.CurrentPasswordPlaceholder);

            bindingSet.Bind(BindableView.CurrentPassword)
                .For(CustomBindableProperties.OnExit())
                .To(vm => vm.ValidateCurrentPasswordCommand);

            bindingSet.Bind(BindableView.CurrentPassword)
            .To(vm => vm.CurrentPassword);

            bindingSet.Bind(BindableView.CurrentPassword)
            .For(CustomBindableProperties.VisualState())
            .To(vm => vm.CurrentPasswordState);

            bindingSet.Bind(BindableView.CurrentPasswordError)
                .To(vm => vm.CurrentPasswordError);

            bindingSet.Bind(BindableView.CurrentPasswordError)
            .For(CustomBindableProperties.Visibility())
            .To(vm => vm.CurrentPasswordState)
            .WithConversion(VisualStateConverter.Key, null);

            bindingSet.Bind(BindableView.CurrentPasswordError)
            .For(CustomBindableProperties.ForegroundColor())
            .To(vm => vm.CurrentPasswordDescriptionColor)
            .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.SubmitChange)
                      .For(CustomBindableProperties.ButtonTitle())
                      .To(vm => vm.SubmitChangeButton);

            bindingSet.Bind(BindableView.SubmitChange)
                      .To(vm => vm.ChangePasswordCommand);

            bindingSet.Bind(BindableView.SubmitChange)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.CanShowButton)
                .WithConversion(MvxConverters.Visibility);

            // Password strength
            bindingSet.Bind(BindableView.PasswordStrengthView)
            .For(vw => vw.CurrentColor)
            .To(vm => vm.PasswordStrength)
            .WithConversion(MvxConverters.PasswordStrengthToColor);

            bindingSet.Bind(BindableView.PasswordStrengthView)
            .For(vw => vw.CurrentSecurityLevel)
            .To(vm => vm.PasswordStrength);
        }
        #endregion

    }
}
