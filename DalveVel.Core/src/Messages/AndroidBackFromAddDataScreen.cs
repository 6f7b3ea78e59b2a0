/*
 * Message object with no payload beyond its sender, for MvvmCross messenger subscribers reacting
 * to leaving the add-data screen.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class AndroidBackFromAddDataScreen : MvxMessage
    {
        public AndroidBackFromAddDataScreen(object sender) : base(sender)
        {
        }
    }
}
