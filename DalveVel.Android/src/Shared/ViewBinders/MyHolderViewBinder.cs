/*
 * Binds the holder screen: the sync-help and connect-new-holder buttons get text and click
 * commands, and five labels show view model captions.
 */
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class MyHolderViewBinder : CoreViewBinder<IMyHolderView, MyHolderViewModel>
    {
        public MyHolderViewBinder(IMyHolderView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IMyHolderView, MyHolderViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView.HowToSyncButton)
                .To(vm => vm.HowToSyncButton);
            bindingSet.Bind(BindableView.ConnectNewHolderButton)
                .To(vm => vm.ConnectNewHolderButton);
            // Each of these buttons has two bindings: one without For, for its default property,
            // and one Click binding that runs the matching command.
            bindingSet.Bind(BindableView.HowToSyncButton)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.ShowHowToSyncCommand);
            bindingSet.Bind(BindableView.ConnectNewHolderButton)
                .For(CustomBindableProperties.Click())
                .To(vm => vm.ShowConnectNewHolderCommand);
            // The DeviceName control shows IdNumberLabel; the view and view model use different
            // names for the same text.
            bindingSet.Bind(BindableView.DeviceName)
                .To(vm => vm.IdNumberLabel);
            bindingSet.Bind(BindableView.LastSync)
                .To(vm => vm.LastSyncCaption);
            bindingSet.Bind(BindableView.SyncBeforeConnecting)
                .To(vm => vm.SyncBeforeConnectingCaption);
            bindingSet.Bind(BindableView.IconLabel)
                .To(vm => vm.IconCaption);
            bindingSet.Bind(BindableView.DisconnectWarningLabel)
                .To(vm => vm.DisconnectWarningCaption);
        }
    }
}
