/*
 * Messenger message telling subscribers whether the today-notification view should be shown
 * expanded or collapsed.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class ExpandCollapseTodayNotificationMessage : MvxMessage
    {
        public ExpandCollapseTodayNotificationMessage(object sender) : base(sender)
        {
        }

        public bool IsExpanded { get; set; }
    }
}
