/*
 * Messenger message carrying an UpdatedDate and a LastPeriodNotKnown flag, both assigned by the
 * publisher after construction.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class UpdateDateMyCycleInfo : MvxMessage
    {
        public UpdateDateMyCycleInfo(object sender) : base(sender){ }

        public DateTime UpdatedDate { get; set; }
        public bool LastPeriodNotKnown { get; set; }
    }
}
