/*
 * Messenger message a calendar item sends about itself: the constructor stores the sender as
 * SelectedItem, so both are the same object.
 */
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class SelectedCalendarDateMessage : MvxMessage
    {
        public BaseCalendarDataItemViewModel SelectedItem { get; }
        /// <summary>
        /// Left false by the constructor; the publisher assigns it.
        /// </summary>
        public bool IsSelected { get; set; }

        public SelectedCalendarDateMessage(BaseCalendarDataItemViewModel sender)
            : base(sender)
        {
            SelectedItem = sender;
        }
    }
}
