/*
 * Binds the results screen to MyResultsViewModel. Its only binding drives the view's
 * ShowTodayButton property from the view model's ShowTodayButton value.
 */
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Home;
using MvvmCross.Bindings.BindingContext;
using Android.Widget;
using Xamarin.Essentials;
using DalveVel.Shared.CustomControls;
using DalveVel.Core.Styling;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class MyResultsViewBinder : CoreViewBinder<IMyResultsView, MyResultsViewModel>
    {
        public MyResultsViewBinder(IMyResultsView view)
            : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IMyResultsView, MyResultsViewModel> bindingSet)
        {
            // The target property is named with nameof, so renaming ShowTodayButton on the view
            // keeps the binding string in step.
            bindingSet.Bind(BindableView).For(nameof(BindableView.ShowTodayButton))
               .To(vm => vm.ShowTodayButton);
        }
    }
}
