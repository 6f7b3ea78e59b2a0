/*
 * Messenger message carrying a TabIndex, which stays 0 unless the publisher sets it.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class SelectMyResultsTabMessage : MvxMessage
    {
        public int TabIndex { get; set; }

        public SelectMyResultsTabMessage(object sender) : base(sender){ }
    }
}
