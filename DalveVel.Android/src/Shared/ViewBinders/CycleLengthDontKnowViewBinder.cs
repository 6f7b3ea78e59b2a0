/*
 * Binds the "don't know" choice for cycle length: a label plus two buttons, wait and use-default,
 * each of which gets a title, a background colour, a command and a selected state from
 * BaseCycleLengthViewModel. The two button groups mirror each other, with Wait-named members on
 * one side and Default-named members on the other.
 */
using Android.Content;
using Android.Content.Res;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Profile;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class CycleLengthDontKnowViewBinder : CoreViewBinder<ICycleLengthDontKnowView, BaseCycleLengthViewModel>
    {
        public CycleLengthDontKnowViewBinder(ICycleLengthDontKnowView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICycleLengthDontKnowView, BaseCycleLengthViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.DontKnowLabel).To((vm) => vm.CycleLength_DontKnow);
			bindingSet.Bind(BindableView.WaitButton).For(CustomBindableProperties.ButtonTitle()).To((vm) => vm.CycleLength_Wait);
			
			// The converter is given by the string "NativeColor" here, so it is resolved by that
			// name when the binding is built, not through the MvxConverters member.
			bindingSet.Bind(BindableView.WaitButton).For(CustomBindableProperties.BackgroundColor()).To((vm) => vm.WaitBackgroundColor).WithConversion("NativeColor");
			bindingSet.Bind(BindableView.WaitButton).To((vm) => vm.SelectUseWaitCommand);
            // Selected tracks UseWait here, while DefaultButton's Selected tracks UseDefault.
            bindingSet.Bind(BindableView.WaitButton).For(CustomBindableProperties.Selected()).To((vm)=>vm.UseWait);

			bindingSet.Bind(BindableView.DefaultButton).For(CustomBindableProperties.ButtonTitle()).To((vm) => vm.CycleLength_UseDefault);

			bindingSet.Bind(BindableView.DefaultButton).For(CustomBindableProperties.BackgroundColor()).To((vm) => vm.DefaultBackgroundColor).WithConversion("NativeColor");
			bindingSet.Bind(BindableView.DefaultButton).To((vm) => vm.SelectUseDefaultCommand);
            bindingSet.Bind(BindableView.DefaultButton).For(CustomBindableProperties.Selected()).To((vm) => vm.UseDefault);
        }
    }
}
