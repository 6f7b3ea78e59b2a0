/*
 * Messenger message raised by a calendar item; the constructor keeps the sender as SelectedItem,
 * which cannot change afterwards.
 */
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class SelectedDataChangedMessage : MvxMessage
    {
        public BaseCalendarDataItemViewModel SelectedItem { get; }

        public SelectedDataChangedMessage(BaseCalendarDataItemViewModel sender)
            : base(sender)
        {
            SelectedItem = sender;
        }
    }
}
