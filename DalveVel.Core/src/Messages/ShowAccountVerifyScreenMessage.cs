/*
 * Messenger signal whose constructor only passes the sender on; Args has a private setter and no
 * assignment here.
 */
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.ViewModels.Parameters;

namespace DalveVel.Core.Messages
{
    public class ShowAccountVerifyScreenMessage : MvxMessage
    {
        public AccountParameters Args { get; private set; }

        public ShowAccountVerifyScreenMessage(object sender)
            : base(sender)
        {
            
        }
    }
}
