/*
 * Messenger message telling subscribers whether the tag view should be shown expanded or
 * collapsed.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class ExpandCollapseTagViewMessage : MvxMessage
    {
        public ExpandCollapseTagViewMessage(object sender) : base(sender)
        {
        }

        public bool IsExpanded { get; set; }
    }
}
