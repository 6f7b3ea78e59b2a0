/*
 * Requests location and notification permissions, reads the current alert permission, and accepts
 * permission results.
 */
using System;
using System.Threading.Tasks;

namespace DalveVel.Core.Services
{
    public interface IPermissions
    {
        /// <summary>
        /// Takes an optional async callback that is null by default.
        /// </summary>
        Task LocationPermission(Func<Task> nav = null);
        Task<bool> NotificationPermission();
        void OnRequestPermissionsResult(int permissionResult, string permissionName = null);
        Task<bool> GetCurrentAlertPermission();
    }
}
