/*
 * Messenger message carrying a TabIndex; left unset, it reads 0.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class SelectTabMessage : MvxMessage
    {
        public int TabIndex { get; set; }
        public SelectTabMessage(object sender) : base(sender){ }
    }
}
