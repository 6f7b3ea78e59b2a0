/*
 * Payload-free messenger signal; subscribers react to its arrival alone.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class ShowNotificationMessages : MvxMessage
    {
        public ShowNotificationMessages(object sender) : base(sender){ }
    }
}
