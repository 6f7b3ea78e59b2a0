/*
 * Payload-free messenger signal; only the sender is passed to MvxMessage.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class MinuteUpdateMessage : MvxMessage
    {
		public MinuteUpdateMessage(Object sender) : base(sender)
        {

        }
    }
}
