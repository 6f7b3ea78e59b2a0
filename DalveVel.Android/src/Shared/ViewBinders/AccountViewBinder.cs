/*
 * Binds the email field and its error label, shared by account screens, to a BaseAccountViewModel.
 * A subclass such as ForgotPasswordViewBinder calls base.AddBindings first and then adds its own
 * bindings to the same set.
 */
using AltaTra.Connect.Core.Helpers;
using Android.Text;
using Android.Widget;
using Android.Util;
using Android.Views;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Converters;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Base;

namespace DalveVel.Shared.ViewBinders
{
	/// <summary>
	/// The constraints let any view implementing IAccountView and any view model deriving from
	/// BaseAccountViewModel reuse the email bindings below.
	/// </summary>
	public class AccountViewBinder<TView, TViewModel> : CoreViewBinder<TView, TViewModel> 
		where TView : class, IAccountView
		where TViewModel : BaseAccountViewModel
    {
		public AccountViewBinder(TView view) : base(view)
		{
		}

		protected override void AddBindings(MvxFluentBindingDescriptionSetEx<TView, TViewModel> bindingSet)
		{
			bindingSet.Bind(BindableView.EmailAddress).For(CustomBindableProperties.Placeholder()).To(vm => vm.EmailPlaceholder);
			bindingSet.Bind(BindableView.EmailAddress).For(CustomBindableProperties.OnExit()).To(vm => vm.ValidateEmailCommand);
			bindingSet.Bind(BindableView.EmailAddress).To(vm => vm.Email);
			bindingSet.Bind(BindableView.EmailAddress).For(CustomBindableProperties.VisualState()).To(vm => vm.EmailState);
			bindingSet.Bind(BindableView.EmailError).To(vm => vm.EmailError);
			// EmailState drives both the field's visual state above and, through
			// VisualStateConverter, whether this error label is visible.
			bindingSet.Bind(BindableView.EmailError).For(CustomBindableProperties.Visibility()).To(vm => vm.EmailState).WithConversion(VisualStateConverter.Key);
			bindingSet.Bind(BindableView.EmailError).For(CustomBindableProperties.ForegroundColor()).To(vm => vm.ErrorColor).WithConversion(MvxConverters.NativeColor);
		}
    }
}
