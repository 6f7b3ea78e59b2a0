/*
 * Wires the change-email screen's controls to ChangeEmailViewModel through fluent bindings, added
 * on top of the ones the account base binder registers. The repeated-email field and the password
 * field follow the same pattern. Each gets a placeholder, a custom OnExit hook tied to a
 * validation command, the entered value, and a visual state. That same state also drives the
 * visibility of a matching error label. The submit button gets a title, a command and a visibility
 * flag.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.ViewModels;
using DalveVel.Android.CustomControls;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class ChangeEmailViewBinder : AccountViewBinder<IChangeEmailView, ChangeEmailViewModel>
    {
        public ChangeEmailViewBinder(IChangeEmailView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IChangeEmailView, ChangeEmailViewModel> bindingSet)
        {
            // Runs AccountViewBinder's registrations first so they stay in place on this screen;
            // leaving this call out would drop them.
            base.AddBindings(bindingSet);
            bindingSet.Bind(BindableView.WelcomeMessage)
              .To(vm => vm.ChangeEmailTitle);

            bindingSet.Bind(BindableView.WelcomeMessage)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.TitleColor)
                .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.ChangeEmailLabel)
                .To(vm => vm.ChangeEmailCaption);

            bindingSet.Bind(BindableView.RepeatEmail)
                .For(CustomBindableProperties.Placeholder())
                .To(vm => vm.RepeatEmailPlaceholder);

            // OnExit is a custom bindable property, so ValidateRepeatEmailCommand is tied to that
            // hook instead of to the text value.
            bindingSet.Bind(BindableView.RepeatEmail)
               .For(CustomBindableProperties.OnExit())
               .To(vm => vm.ValidateRepeatEmailCommand);

            // With no For, the value binds to the control's default target property.
            bindingSet.Bind(BindableView.RepeatEmail)
              .To(vm => vm.RepeatEmailAddress);

            bindingSet.Bind(BindableView.RepeatEmail)
                .For(CustomBindableProperties.VisualState())
                .To(vm => vm.RepeatEmailState);

            bindingSet.Bind(BindableView.RepeatEmailError)
                .To(vm => vm.RepeatEmailError);

            // The error label's visibility is derived from RepeatEmailState through
            // VisualStateConverter, the same state the field shows. One view model property
            // therefore changes both the field's look and whether the message appears.
            bindingSet.Bind(BindableView.RepeatEmailError)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.RepeatEmailState)
                .WithConversion(VisualStateConverter.Key);

            bindingSet.Bind(BindableView.RepeatEmailError)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.ErrorColor)
                .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.PleaseConfirmPassword)
                .To(vm => vm.ConfirmPasswordCaption);

            bindingSet.Bind(BindableView.Password)
                .For(CustomBindableProperties.Placeholder())
                .To(vm => vm.PasswordCaption);

            bindingSet.Bind(BindableView.Password)
                .For(CustomBindableProperties.OnExit())
                .To(vm => vm.ValidatePasswordCommand);

            bindingSet.Bind(BindableView.Password)
                .To(vm => vm.Password);

            bindingSet.Bind(BindableView.Password)
                .For(CustomBindableProperties.VisualState())
                .To(vm => vm.PasswordState);

            bindingSet.Bind(BindableView.PasswordError)
                .To(vm => vm.PasswordError);

            bindingSet.Bind(BindableView.PasswordError)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.PasswordState)
                .WithConversion(VisualStateConverter.Key);

            // The password error colour comes from PasswordDescriptionColor, not from ErrorColor
            // as the repeat-email error does.
            bindingSet.Bind(BindableView.PasswordError)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.PasswordDescriptionColor)
                .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.SubmitChange)
                .For(CustomBindableProperties.ButtonTitle())
                .To(vm => vm.Submit);

            bindingSet.Bind(BindableView.SubmitChange)
               .To(vm => vm.ChangeEmailCommand);

            // CanShowButton is converted to a native visibility value, so the submit button is
            // hidden whenever the view model reports false.
            bindingSet.Bind(BindableView.SubmitChange)
                .For(CustomBindableProperties.Visibility())
                .To(vm => vm.CanShowButton)
                .WithConversion(MvxConverters.Visibility);
        }
    }
}
