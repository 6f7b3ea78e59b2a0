/*
 * Messenger payload naming a calendar Date, plus AddData and CycleInformation flags the publisher
 * sets after construction.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class CalendarUpdateMessage : MvxMessage
    {
        public DateTime Date { get; set; }
        public bool AddData { get; set; }
        public bool CycleInformation { get; set; }

        public CalendarUpdateMessage(object sender) : base(sender){ }
    }
}
