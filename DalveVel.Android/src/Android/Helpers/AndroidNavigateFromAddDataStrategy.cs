/*
 * On Android, leaving the add-data screen does not navigate. It publishes two messenger messages:
 * one closes the add-data screen and one switches to the first tab.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Messages;
using DalveVel.Core.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Android.Helpers
{
    public class AndroidNavigateFromAddDataStrategy : NavigateFromAddDataStrategy
    {
        private readonly IMvxMessenger _messenger;

        public AndroidNavigateFromAddDataStrategy(IMvxNavigationService navigationService, IMvxMessenger messenger) : base(navigationService)
        {
            _messenger = messenger;
        }

        protected override Task ExecuteTask(AddDataViewModel parameters)
        {
            _messenger.Publish(new AndroidCloseAddDataScreen(this));

            // Index 0 selects the first tab for whatever subscribes to SelectTabMessage.
            _messenger.Publish(new SelectTabMessage(this)
            {
                TabIndex = 0
            });

            // Nothing is awaited, so an already-completed task is returned.
            return Task.FromResult(0);
        }
    }
}
