/*
 * Messenger message carrying a UserId string, null unless the publisher sets it.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class UserLoggedOutMessage : MvxMessage
    {
        public string UserId { get; set; }
        public UserLoggedOutMessage(object sender) : base(sender){ }
    }
}
