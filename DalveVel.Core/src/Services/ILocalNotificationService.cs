/*
 * Shows, schedules, cancels and clears local notifications, which are identified by an integer id.
 */
using System;
using System.Threading.Tasks;

namespace DalveVel.Core.Services
{
    public interface ILocalNotificationService
    {
        void Show(string title, string body, int id = 0);
        /// <summary>
        /// This overload also takes the time at which to notify.
        /// </summary>
        void Show(string title, string body, int id, DateTime notifyTime);
        void Cancel(int id);
        void ClearBadgeNumbers();
        Task ClearAllNotifications();
    }
}
