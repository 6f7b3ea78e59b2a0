/*
 * Messenger message whose Today is read from SystemDate on each access, not fixed at construction.
 */
using System;
using DalveVel.Core.Helpers;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class SelectTodayMessage : MvxMessage
    {
        public DateTime Today => SystemDate.Today;

        public SelectTodayMessage(object sender) : base(sender){ }
    }
}
