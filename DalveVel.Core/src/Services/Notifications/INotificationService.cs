/*
 * Manages test reminder notifications: permission checks, registering a reminder record and
 * cancelling notifications.
 */
using DalveVel.Core.Models;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.Notifications
{
	public interface INotificationService
	{
        TestReminderRecord NotificationRecord { get; set; }
		Task<bool> GetPermissions();
		Task Register(TestReminderRecord record);
		Task CancelNotifications();
		Task<bool> GetCurrentAlertPermission();
	}
}
