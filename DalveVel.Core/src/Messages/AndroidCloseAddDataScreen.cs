/*
 * Payload-free MvvmCross messenger message, carrying only its sender, that asks for the add-data
 * screen to close.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class AndroidCloseAddDataScreen : MvxMessage
    {
        public AndroidCloseAddDataScreen(object sender) : base(sender)
        {
        }
    }
}
