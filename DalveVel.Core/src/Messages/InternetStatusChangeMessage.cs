/*
 * Messenger message wrapping Plugin.Connectivity's change arguments; Args is set only through the
 * constructor because its setter is private.
 */
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.Messages
{
    public class InternetStatusChangeMessage : MvxMessage
    {
        public ConnectivityChangedEventArgs Args { get; private set; }

        public InternetStatusChangeMessage(object sender, ConnectivityChangedEventArgs args) : base(sender)
        {
            Args = args;
        }
    }
}
