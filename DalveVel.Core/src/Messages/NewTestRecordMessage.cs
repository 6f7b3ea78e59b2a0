/*
 * Messenger message carrying a Date that stays DateTime.MinValue unless the publisher sets it.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class NewTestRecordMessage : MvxMessage
    {
        public DateTime Date { get; set; }
        public NewTestRecordMessage(object sender) : base(sender){ }
    }
}
