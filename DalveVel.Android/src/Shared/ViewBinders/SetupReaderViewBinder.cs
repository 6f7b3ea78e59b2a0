/*
 * Binds the reader-setup instructions screen. A welcome label and four numbered step labels each
 * show one SetupReaderViewModel string, and the holder button shows LookForHolder as its title and
 * is bound to SearchForHolderCommand.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.ViewModels;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
	public class SetupReaderViewBinder : CoreViewBinder<ISetupReaderView, SetupReaderViewModel>
    {
		public SetupReaderViewBinder(ISetupReaderView view) : base(view)
		{

		}

		protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ISetupReaderView, SetupReaderViewModel> bindingSet)
		{
			bindingSet.Bind(BindableView.WelcomeMessageLabel).To(vm => vm.WelcomeMessage);
			bindingSet.Bind(BindableView.Step1Label).To(vm => vm.Step1);
            bindingSet.Bind(BindableView.Step2Label).To(vm => vm.Step2);
            bindingSet.Bind(BindableView.Step3Label).To(vm => vm.Step3);
            bindingSet.Bind(BindableView.Step4Label).To(vm => vm.Step4);
            bindingSet.Bind(BindableView.HolderButton).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.LookForHolder);
            // Title and command are separate bindings, so removing this one leaves the button
            // labelled but bound to no command.
            bindingSet.Bind(BindableView.HolderButton).To(vm => vm.SearchForHolderCommand);
		}
    }
}
