/*
 * Drives the upgrade screen: a progress bar shows AndroidProgress against a fixed maximum, and two
 * labels show the updating and internet texts.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Welcome;

namespace DalveVel.Shared.ViewBinders
{
    public class UpgradeViewBinder : CoreViewBinder<IUpgradeView, UpgradeViewModel>
    {
        public UpgradeViewBinder(IUpgradeView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IUpgradeView, UpgradeViewModel> bindingSet)
        {
            // The maximum comes from a static UpgradeViewModel member, not from the bound
            // instance; Android's ProgressBar clamps progress to its max, so both values must use
            // one scale.
            bindingSet.Bind(BindableView.ProgressBar).For(x => x.Max).To(vm => UpgradeViewModel.AndroidProgressMax);
            bindingSet.Bind(BindableView.ProgressBar).For(x => x.Progress).To(vm => vm.AndroidProgress);
            bindingSet.Bind(BindableView.UpdatingLabel).To(vm => vm.UpdatingLabelContent);
            bindingSet.Bind(BindableView.InternetLabel).To(vm => vm.InternetLabelContent);
        }
    }
}
