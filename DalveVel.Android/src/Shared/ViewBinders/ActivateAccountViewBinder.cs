/*
 * Wires the account-activation screen to its view model. The activated button gets a title and the
 * activation command, and the two caption labels get their text. The resend control gets an
 * underlined title, a converted color and the resend command. The help button gets a title and the
 * helpline command.
 */
using System;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Android.CustomControls;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Shared.Converters;

namespace DalveVel.Shared.ViewBinders
{
    public class ActivateAccountViewBinder : CoreViewBinder<IActivateAccountView, BaseActivateAccountViewModel>
    {
        public ActivateAccountViewBinder(IActivateAccountView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IActivateAccountView, BaseActivateAccountViewModel> bindingSet)
        {
            // EmailActivated is bound twice: here its title through ButtonTitle, and below without
            // For, where the control's default target takes ActivateAccountCommand.
            bindingSet.Bind(BindableView.EmailActivated).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.AccountActivatedButtonTitle);
            bindingSet.Bind(BindableView.EmailActivation).To(vm => vm.EmailActivationCaption);
            bindingSet.Bind(BindableView.EmailActivated).To(vm => vm.ActivateAccountCommand);
            bindingSet.Bind(BindableView.Spam).To(vm => vm.CheckSpamCaption);
            // UnderlinedTitleConverter receives the caption together with a font-name and size
            // pair, so the attributed title is built from that font rather than set as plain text.
            bindingSet.Bind(BindableView.ResendEmail).For(CustomBindableProperties.AttributedTitle()).To(vm => vm.ResendEmailButtonCaption)
                .WithConversion(UnderlinedTitleConverter.Key, new Tuple<string, float>("Arial", 14f));
            // NativeColor turns the view model's color value into the platform color the control
            // expects.
            bindingSet.Bind(BindableView.ResendEmail).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ResendButtonForegroundColor).WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.ResendEmail).To(vm => vm.ResendLinkCommand);
            bindingSet.Bind(BindableView.ActivateAccountHelpButton).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.HelpButton);
            bindingSet.Bind(BindableView.ActivateAccountHelpButton).To(vm => vm.ShowContactHelplineCommand);
        }
    }
}
