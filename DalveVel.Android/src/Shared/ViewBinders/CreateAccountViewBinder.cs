/*
 * Binds the account-creation form on top of the base account bindings. The password fields get
 * their text, placeholders, visual states and exit-validation commands. A single PasswordStrength
 * value drives the hint text, the hint color and the strength meter. The create button gets its
 * title, command and visibility from the view model.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.ViewModels;
using DalveVel.Android.CustomControls;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Core.CustomControls.PasswordStrength;

namespace DalveVel.Shared.ViewBinders
{
    public class CreateAccountViewBinder : AccountViewBinder<ICreateAccountView, CreateAccountViewModel>
    {
        public CreateAccountViewBinder(ICreateAccountView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICreateAccountView, CreateAccountViewModel> bindingSet)
        {
            // Base bindings are added first; without this call whatever AccountViewBinder binds
            // would stay unbound on this screen.
            base.AddBindings(bindingSet);

            bindingSet.Bind(BindableView.WelcomeLabel).To(vm => vm.WelcomeMessage);

            bindingSet.Bind(BindableView.PasswordTips).To(vm => vm.StrongPasswordTipButtonText);
            // The tap is bound explicitly through the Click property, while the line above sets
            // the control's text.
            bindingSet.Bind(BindableView.PasswordTips).For(CustomBindableProperties.Click()).To(vm => vm.ShowPasswordTipsModalCommand);

            bindingSet.Bind(BindableView.Password).To(vm => vm.Password);
            bindingSet.Bind(BindableView.Password).For(CustomBindableProperties.Placeholder()).To(vm => vm.PasswordCaption);
            // ValidatePasswordCommand fires on the field's exit event; the field's visual state
            // comes separately from PasswordState on the next line.
            bindingSet.Bind(BindableView.Password).For(CustomBindableProperties.OnExit()).To(vm => vm.ValidatePasswordCommand);
            bindingSet.Bind(BindableView.Password).For(CustomBindableProperties.VisualState()).To(vm => vm.PasswordState);

            // PasswordStrength feeds four targets: hint text and hint color here, and color and
            // level of the strength view below, so one change to that value updates all of them.
            bindingSet.Bind(BindableView.PasswordError).To(vm => vm.PasswordStrength).WithConversion(MvxConverters.PasswordStrengthToHintText);
            bindingSet.Bind(BindableView.PasswordError)
                .For(CustomBindableProperties.ForegroundColor()).To(vm => vm.PasswordStrength).WithConversion(MvxConverters.PasswordStrengthToColor);

            bindingSet.Bind(BindableView.RepeatPassword).To(vm => vm.RepeatPassword);
            bindingSet.Bind(BindableView.RepeatPassword).For(CustomBindableProperties.Placeholder()).To(vm => vm.RepeatPasswordCaption);
            bindingSet.Bind(BindableView.RepeatPassword).For(CustomBindableProperties.VisualState()).To(vm => vm.RepeatPasswordState);
            bindingSet.Bind(BindableView.RepeatPassword).For(CustomBindableProperties.OnExit()).To(vm => vm.ValidateRepeatPasswordCommand);
            
            bindingSet.Bind(BindableView.RepeatPasswordError).To(vm => vm.RepeatPasswordError);
            // The error label's visibility follows RepeatPasswordState through
            // VisualStateConverter, not whether RepeatPasswordError holds any text.
            bindingSet.Bind(BindableView.RepeatPasswordError).For(CustomBindableProperties.Visibility()).To(vm => vm.RepeatPasswordState).WithConversion(VisualStateConverter.Key);
            bindingSet.Bind(BindableView.RepeatPasswordError).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ErrorColor).WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.CreateAccount).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.CreateAccountCaption);
            bindingSet.Bind(BindableView.CreateAccount).To(vm => vm.CreateAccountCommand);
            // CanShowButton is turned into a platform visibility value by the Visibility
            // converter, so the button can be hidden while its title and command stay bound.
            bindingSet.Bind(BindableView.CreateAccount).For(CustomBindableProperties.Visibility()).To(vm => vm.CanShowButton).WithConversion(MvxConverters.Visibility);

            // The strength view is bound through typed property lambdas. CurrentColor reuses the
            // hint's color converter, and CurrentSecurityLevel takes the raw strength value.
            bindingSet.Bind(BindableView.PasswordStrengthView).For(s => s.CurrentColor).To(vm => vm.PasswordStrength).WithConversion(MvxConverters.PasswordStrengthToColor);
            bindingSet.Bind(BindableView.PasswordStrengthView).For(s => s.CurrentSecurityLevel).To(vm => vm.PasswordStrength);
        }
    }
}
