/*
 * Payload-free messenger signal; it holds nothing beyond the sender.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class UpdateAllCalendarResultsMessage : MvxMessage
    {
        public UpdateAllCalendarResultsMessage(object sender) : base(sender){ }
    }
}
