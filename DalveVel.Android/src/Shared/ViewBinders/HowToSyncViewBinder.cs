/*
 * Fills the how-to-sync screen's four labels from the view model with the welcome message and
 * three step texts. Each is bound straight to its label with no converter or command, so this
 * screen only displays text.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;

namespace DalveVel.Shared.ViewBinders
{
    public class HowToSyncViewBinder : CoreViewBinder<IHowToSyncView, HowToSyncViewModel>
    {
        public HowToSyncViewBinder(IHowToSyncView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IHowToSyncView, HowToSyncViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.WelcomeMessageLabel).To(vm => vm.WelcomeMessage);
            bindingSet.Bind(BindableView.Step1Label).To(vm => vm.Step1);
            bindingSet.Bind(BindableView.Step2Label).To(vm => vm.Step2);
            bindingSet.Bind(BindableView.Step3Label).To(vm => vm.Step3);
        }
    }
}
