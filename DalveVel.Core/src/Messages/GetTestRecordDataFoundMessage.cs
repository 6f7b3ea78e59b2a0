/*
 * Messenger message carrying the raw bytes of a found test record in a public field.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class GetTestRecordDataFoundMessage : MvxMessage
    {
        public GetTestRecordDataFoundMessage(object sender) : base(sender)
        {
        }

        public byte[] Data;
    }
}
