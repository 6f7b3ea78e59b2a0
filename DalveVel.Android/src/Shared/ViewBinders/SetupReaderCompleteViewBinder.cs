/*
 * Binds the reader-setup completion screen: the title and caption labels each show one view-model
 * string, and the Completed button takes its title from CompletedButton and is bound to
 * CompletedCommand.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Core.ViewModels;

namespace DalveVel.Shared.ViewBinders
{
	public class SetupReaderCompleteViewBinder : CoreViewBinder<ISetupReaderCompleteView, SetupReaderCompleteViewModel>
    {
		public SetupReaderCompleteViewBinder(ISetupReaderCompleteView view) : base(view)
		{

		}

		protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ISetupReaderCompleteView, SetupReaderCompleteViewModel> bindingSet)
		{
			bindingSet.Bind(BindableView.CompleteTitle).To(vm => vm.CompleteTitle);
			bindingSet.Bind(BindableView.CompleteCaption).To(vm => vm.CompleteCaption);
            // Title and command are separate bindings on the same button, and each one targets a
            // different property.
            bindingSet.Bind(BindableView.Completed).For(CustomBindableProperties.ButtonTitle()).To(vm => vm.CompletedButton);
			bindingSet.Bind(BindableView.Completed).To(vm => vm.CompletedCommand);
		}
    }
}
