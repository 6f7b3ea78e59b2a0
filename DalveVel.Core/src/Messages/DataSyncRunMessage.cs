/*
 * Messenger message published for a data-sync run, where the sync result itself is the sender and
 * is also exposed as a typed readonly field.
 */
using DalveVel.Core.Services.API;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class DataSyncRunMessage : MvxMessage
    {
        /// <summary>
        /// Same object as the message's sender, kept typed so subscribers need no cast.
        /// </summary>
        public readonly DataSyncResult SyncResult;

        public DataSyncRunMessage(DataSyncResult sender) : base(sender)
        {
            SyncResult = sender;
        }
    }
}
