/*
 * Writes a TestReminderRecord with insert-or-update and reads one back without any key.
 */
using DalveVel.Core.Models;

namespace DalveVel.Core.Services.Notifications
{
  public interface INotificationDataProvider
  {
    void InsertOrUpdateNotificationDayRecord(TestReminderRecord notificationRecord);
    TestReminderRecord GetNotificationDayRecord();
  }
}
