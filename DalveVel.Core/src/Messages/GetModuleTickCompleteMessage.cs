/*
 * Messenger message reporting that a module-tick read finished, carrying the tick as raw bytes.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class GetModuleTickCompleteMessage : MvxMessage
    {
        public GetModuleTickCompleteMessage(object sender) : base(sender)
        {
        }

        public byte[] CurrentTick { get; set; }
    }
}
