/*
 * Connects the final profile step's view to AllDoneViewModel: three text fields show the view
 * model's messages, and the Next button gets its title, command and enabled state from the view
 * model.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Profile;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class AllDoneViewBinder : CoreViewBinder<IAllDoneView, AllDoneViewModel>
    {
        public AllDoneViewBinder(IAllDoneView view) : base(view)
		{
            
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IAllDoneView, AllDoneViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.WelcomeMessage).To((vm) => vm.WelcomeMessage);
			bindingSet.Bind(BindableView.TipTitle).To((vm) => vm.TipTitle);
			bindingSet.Bind(BindableView.TipCaption).To((vm) => vm.TipCaption);
            bindingSet.Bind(BindableView.Next).For((CustomBindableProperties.ButtonTitle())).To((vm) => vm.DoneButton);
			bindingSet.Bind(BindableView.Next).To((vm) => vm.GotoHomeScreenCommand);
            // Enabled follows AllDonePending with no converter, so the button is enabled exactly
            // while that value is true.
            bindingSet.Bind(BindableView.Next).For((btn) => btn.Enabled).To((vm)=>vm.AllDonePending);
        }
    }
}
