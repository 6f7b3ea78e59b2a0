using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;

namespace DalveVel.Core.Services.Notifications
{
    /// <summary>
    /// Keeps the signed-in user's test reminder record; the table holds one per user (UserId is
    /// unique).
    /// </summary>
    public class NotificationDataProvider : INotificationDataProvider
    {
        private readonly IRepository<TestReminderRecord> _reminderRepository;
        private readonly IAppValues _appValues;

        public NotificationDataProvider(IRepository<TestReminderRecord> reminderRepository, IAppValues appValues)
        {
            _reminderRepository = reminderRepository;
            _appValues = appValues;
        }

        private string UserId => _appValues.CurrentUser?.UserId;

        /// <summary>
        /// Null when the user has no record yet.
        /// </summary>
        public TestReminderRecord GetNotificationDayRecord()
        {
            var userId = UserId;
            return _reminderRepository.Get(r => r.UserId == userId);
        }

        /// <summary>
        /// A record given without its row id replaces the user's stored one rather than adding a
        /// second.
        /// </summary>
        public void InsertOrUpdateNotificationDayRecord(TestReminderRecord notificationRecord)
        {
            var existing = GetNotificationDayRecord();
            notificationRecord.UserId = UserId;
            notificationRecord.Modified = SystemDate.Now;

            if (existing == null)
            {
                notificationRecord.Created = notificationRecord.Modified;
                _reminderRepository.Insert(notificationRecord);
            }
            else
            {
                notificationRecord.Id = existing.Id;
                if (notificationRecord.Created == default)
                {
                    notificationRecord.Created = existing.Created;
                }

                _reminderRepository.Update(notificationRecord);
            }
        }
    }
}
