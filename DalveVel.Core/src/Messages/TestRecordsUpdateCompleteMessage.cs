/*
 * Payload-free messenger signal; the sender is its only content.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class TestRecordsUpdateCompleteMessage : MvxMessage
    {
        public TestRecordsUpdateCompleteMessage(object sender) : base(sender){ }
    }
}
