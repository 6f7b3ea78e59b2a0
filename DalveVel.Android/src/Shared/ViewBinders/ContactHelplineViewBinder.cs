/*
 * Connects the contact-helpline screen to its view model: each text control shows a view model
 * string, the contact number also runs OpenDialPadCommand on click, and two view model colors are
 * converted to native colors for three labels. The binder only declares bindings: the
 * CoreViewBinder base receives the view, and AddBindings fills in the binding set it is given.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using AltaTra.Connect.Core.Helpers;
namespace DalveVel.Shared.ViewBinders
{
    public class ContactHelplineViewBinder : CoreViewBinder<IContactHelplineView, ContactHelplineViewModel>
    {
        public ContactHelplineViewBinder(IContactHelplineView view) : base(view)
        {
        }
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IContactHelplineView, ContactHelplineViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.ContactNumber)
                .To(vm => vm.ContactNumber);
            // The contact number carries three bindings: its text, the click that runs
            // OpenDialPadCommand, and its foreground color from PhoneNumberColor further down.
            bindingSet.Bind(BindableView.ContactNumber)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.OpenDialPadCommand);

            bindingSet.Bind(BindableView.Subheading)
                .To(vm => vm.Subheading);
            bindingSet.Bind(BindableView.OpenHours)
                .To(vm => vm.OpenHours);

            // CaptionColor feeds both OpenHours and AccessResults, so changing it in the view
            // model recolors both labels together.
            bindingSet.Bind(BindableView.OpenHours)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.CaptionColor)
                .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.ContactNumber)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.PhoneNumberColor)
                .WithConversion(MvxConverters.NativeColor);

            bindingSet.Bind(BindableView.ContactNumberInfo)
                .To(vm => vm.ContactNumberInfo);
            bindingSet.Bind(BindableView.InformationNeededTitle)
                .To(vm => vm.InformationNeededTitle);

            bindingSet.Bind(BindableView.LOTNumbersCaption)
                .To(vm => vm.LOTNumbersCaption);

            bindingSet.Bind(BindableView.AccessResults)
                .To(vm => vm.AccessResults);
            bindingSet.Bind(BindableView.AccessResults)
                .For(CustomBindableProperties.ForegroundColor())
                .To(vm => vm.CaptionColor)
                .WithConversion(MvxConverters.NativeColor);
            bindingSet.Bind(BindableView.BuildVersion)
                .To(vm => vm.BuildVersion);
        }
    }
}
