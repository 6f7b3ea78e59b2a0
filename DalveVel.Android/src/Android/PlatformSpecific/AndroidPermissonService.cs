/*
 * Asks the user for the Android runtime permissions the app needs (Bluetooth scanning or location,
 * and posting notifications) and reacts to the answers. LocationPermission stores a follow-up
 * callback in searchForHolder. If access is already held, it runs the callback at once; otherwise
 * it raises the system request, and the callback runs later from OnRequestPermissionsResult when
 * that result is not a denial. Denied results show an explanatory alert instead. Every request
 * uses request code 1, and all checks go through the top-activity tracker resolved at
 * construction.
 */
namespace DalveVel.Android.PlatformSpecific;

using System.Threading.Tasks;
using global::Android;
using global::Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Android.Platform_Specific;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Permission = global::Android.Content.PM.Permission;

/// <summary>
/// Android permission service.
/// </summary>
public class AndroidPermissonService : ContextCompat, IPermissions
{
    private readonly IMvxAndroidCurrentTopActivity TopActivity;
    private System.Func<Task> searchForHolder;
    private bool AlertShown;

    public AndroidPermissonService()
    {
        // Resolved once and read on each call; its Activity property gives whichever activity is
        // on top at that moment.
        this.TopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
    }

    /// <summary>
    /// Request permissions to scan for Bluetooth devices or to use Coarse location.
    /// </summary>
    public Task LocationPermission(System.Func<Task> nav = null)
    {
        // Overwritten on every call, so only the latest callback runs after a later permission
        // result.
        this.searchForHolder = nav;

        // API 31 (Android 12) added BluetoothScan; checking it alone decides whether both
        // Bluetooth permissions are requested.
        if ((int)Build.VERSION.SdkInt >= 31)
        {
            // Android 12+
            if (ActivityCompat.CheckSelfPermission(
            this.TopActivity.Activity,
            Manifest.Permission.BluetoothScan) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(
                    this.TopActivity.Activity,
                    new[] { Manifest.Permission.BluetoothScan, Manifest.Permission.BluetoothConnect },
                    1);
            }
            else
            {
                return this.searchForHolder?.Invoke() ?? Task.CompletedTask;
            }
        }
        else
        {
            // Below Android 12
            if (ActivityCompat.CheckSelfPermission(
                this.TopActivity.Activity,
                Manifest.Permission.AccessCoarseLocation) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(
                    this.TopActivity.Activity,
                    new[] { Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessFineLocation },
                    1);
            }
            else
            {
                return this.searchForHolder?.Invoke() ?? Task.CompletedTask;
            }
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Request permissions to use push alerts.
    /// </summary>
    /// <returns>Whether or not push notifications permission has been granted.</returns>
    public async Task<bool> NotificationPermission()
    {
        var result = await this.GetCurrentAlertPermission();
        if (!result)
        {
            var perms = new[] { Manifest.Permission.PostNotifications };

            ActivityCompat.RequestPermissions(this.TopActivity.Activity, perms, 1);
        }

        // The value is the state before any request; the user's answer reaches
        // OnRequestPermissionsResult, not this return value.
        return result;
    }

    /// <summary>
    /// Handle the request permissions result.
    /// </summary>
    public void OnRequestPermissionsResult(int permissionResult, string permissionName)
    {
        // A notification denial shows a reminder alert and nothing else; any other permission name
        // is treated as the Bluetooth or location request.
        if (permissionName == Manifest.Permission.PostNotifications)
        {
            if (permissionResult == (int)Permission.Denied)
            {
                var alertService = new AndroidAlertService();
                alertService.Show(
                    CoreText.CT_TurnNotificationsOn,
                    CoreText.CT_ToGetReminders,
                    CoreText.CT_NotificationsOkButton,
                    string.Empty,
                    false,
                    false);
            }
        }
        else
        {
            if (permissionResult == (int)Permission.Denied)
            {
                var alertService = new AndroidAlertService();
                alertService.Show(
                    CoreText.CT_Alert_LocationPermission_Title,
                    CoreText.CT_Alert_LocationPermission_Caption,
                    CoreText.CT_Alert_Common_Ok_Button,
                    string.Empty,
                    false,
                    false);
            }
            else
            {
                // Any result other than Denied resumes the stored follow-up, and its task is not
                // awaited.
                this.searchForHolder?.Invoke();
            }
        }
    }

    public Task<bool> GetCurrentAlertPermission()
    {
        // API 33 made POST_NOTIFICATIONS a runtime permission; earlier versions only have the
        // app-level notification switch read below.
        if ((int)Build.VERSION.SdkInt >= 33)
        {
            return Task.FromResult(ActivityCompat.CheckSelfPermission(
                this.TopActivity.Activity,
                Manifest.Permission.PostNotifications) == Permission.Granted);
        }

        return Task.FromResult(NotificationManagerCompat.From(this.TopActivity.Activity).AreNotificationsEnabled());
    }
}
