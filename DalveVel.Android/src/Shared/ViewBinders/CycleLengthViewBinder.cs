/*
 * Binds the cycle-length screens to BaseCycleLengthViewModel through one binder that accepts any
 * ICommonView. AddBindings tests the view against three interfaces in turn and adds each matching
 * group, so one view can take bindings from several groups, and a view that matches none gets no
 * bindings at all.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.Converters;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class CycleLengthViewBinder : CoreViewBinder<ICommonView, BaseCycleLengthViewModel>
    {
		public CycleLengthViewBinder(ICommonView view) : base(view)
		{
		}

		protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICommonView, BaseCycleLengthViewModel> bindingSet)
		{
			// This group covers the texts, the accessibility identifier and the Next button, whose
			// visibility is converted from CanExecuteNext by the converter named Visibility.
			if(BindableView is ICycleLengthView bindableView)
			{
				bindingSet.Bind(bindableView.WelcomeMessage).To((vm) => vm.CycleLength_WelcomeMessage);
				bindingSet.Bind(bindableView.CycleLengthTitle).To((vm) => vm.CycleLength_Title);
                bindingSet.Bind(bindableView.CycleLengthTitle).For(CustomBindableProperties.AccessibilityIdentifier()).To((vm) => vm.CycleLength_Tile_Identifier);
                bindingSet.Bind(bindableView.Next).For(CustomBindableProperties.ButtonTitle()).To((vm) => vm.CycleLength_Button);
				bindingSet.Bind(bindableView.Next).To((vm) => vm.NextCommand);
                bindingSet.Bind(bindableView.Next).For(CustomBindableProperties.Visibility()).To((vm) => vm.CanExecuteNext).WithConversion("Visibility");
			}

            if(BindableView is ICycleLengthContainerView containerView)
            {
                bindingSet.Bind(containerView).For((vw) => vw.SelectedLength).To((vm) => vm.SelectedLength);
            }

            if(BindableView is ICycleLengthDaysView daysView)
            {
                // NullableIntConverter sits between the Days text field and the view model's Days;
                // the EditorAction binding below runs DaysCheckCommand from the field's editor
                // action.
                bindingSet.Bind(daysView.Days).To((vm)=>vm.Days).WithConversion<NullableIntConverter>();
				bindingSet.Bind(daysView.Days).For(CustomBindableProperties.EditorAction()).To((vm)=>vm.DaysCheckCommand);
                bindingSet.Bind(daysView.UnusualLength).To((vm) => vm.UnusualLengthCaption);
            }
        }
    }
}
