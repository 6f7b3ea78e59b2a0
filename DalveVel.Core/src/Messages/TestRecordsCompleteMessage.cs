/*
 * Payload-free messenger signal carrying only its sender through MvxMessage.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class TestRecordsCompleteMessage : MvxMessage
    {
        public TestRecordsCompleteMessage(object sender) : base(sender){ }
    }
}
