/*
 * Checks the device for root access with the RootBeer library. If the device is rooted, it logs an
 * analytics event with the result of each individual check, shows an error alert with help and
 * close buttons, then ends the app's process on the main thread. Returns false when the device is
 * not rooted; otherwise it returns true, with the process kill already queued. The finally block
 * disposes the RootBeer instance on every path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using Com.Scottyab.Rootbeer;
using MvvmCross.Base;
using System.Diagnostics;
using DalveVel.Core.Services;
using DalveVel.Core.Localisation;
using MvvmCross.Platforms.Android;

namespace DalveVel.Android.Platform_Specific
{
    public class AndroidRootDetectionService : IRootDetectionService
    {
        private readonly IMvxAndroidCurrentTopActivity _topActivityService;
        private readonly IAlertService _alertService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IWebLauncher _webLauncher;
        private readonly IMvxMainThreadAsyncDispatcher _mainThreadDispatcher;

        public AndroidRootDetectionService(IMvxAndroidCurrentTopActivity topActivityService, IAlertService alertService, IAnalyticsService analyticsService, IWebLauncher webLauncher, IMvxMainThreadAsyncDispatcher mainThreadDispatcher)
        {
            _topActivityService = topActivityService;
            _alertService = alertService;
            _analyticsService = analyticsService;
            _webLauncher = webLauncher;
            _mainThreadDispatcher = mainThreadDispatcher;
        }

        public async Task<bool> KillIfRooted()
        {
            // Needs a current top activity, whose base context is handed to RootBeer.
            var topActivity = _topActivityService.Activity;

            var rootBeer = new RootBeer(topActivity.BaseContext);
            try
            {
                // The combined verdict decides the outcome; the individual checks below are called
                // only when it is true, to record which ones fired.
                var isRooted = rootBeer.IsRooted;

                if (isRooted)
                {
                    // track event
                    _analyticsService.Log("RootDetected", new Dictionary<string, string>
                    {
                        ["PotentiallyDangerousApps"] = rootBeer.DetectPotentiallyDangerousApps().ToString(),
                        ["CanLoadNativeLibrary"] = rootBeer.CanLoadNativeLibrary().ToString(),
                        ["DangerousProps"] = rootBeer.CheckForDangerousProps().ToString(),
                        ["RootCloakingApps"] = rootBeer.DetectRootCloakingApps().ToString(),
                        ["RootManagementApps"] = rootBeer.DetectRootManagementApps().ToString(),
                        ["BusyBoxBinary"] = rootBeer.CheckForBusyBoxBinary().ToString(),
                        ["MagiskBinary"] = rootBeer.CheckForMagiskBinary().ToString(),
                        ["TestKeys"] = rootBeer.DetectTestKeys().ToString(),
                        ["RootManagementApps"] = rootBeer.DetectRootManagementApps().ToString(),
                        ["RWPaths"] = rootBeer.CheckForRWPaths().ToString(),
                        ["CheckForNativeLibraryReadAccess"] = rootBeer.CheckForNativeLibraryReadAccess().ToString(),
                        ["RootNative"] = rootBeer.CheckForRootNative().ToString(),
                        ["SuBinary"] = rootBeer.CheckForSuBinary().ToString(),
                        ["SuExists"] = rootBeer.CheckSuExists().ToString(),
                    });

                    // The alert result is the index of the tapped button: 0 for help, 1 for close.
                    var result = await _alertService.Show(
                        CoreText.CT_Alert_Common_Error_Title,
                        "Rooted Device",
                        new[]
                        {
                            CoreText.CT_Alert_Common_Help_Button,
                            CoreText.CT_Alert_Common_Close_Button
                        }).ConfigureAwait(false);

                        // Help opens the contact helpline first; either button still leads to the
                        // process kill.
                        if (result == 0)
                        {
                            // clicked the help button
                            _webLauncher.ShowContactHelpline();
                        }

                        // ConfigureAwait(false) may resume off the UI thread, so the kill is
                        // marshalled to the main thread. It is not awaited, so true is returned
                        // before it runs.
                        _mainThreadDispatcher.ExecuteOnMainThreadAsync(() =>
                        {
                            Process.GetCurrentProcess().Kill();
                        });
                }
                else
                {
                    return false;
                }

                return true;
            }
            finally
            {
                // Runs on both return paths and if the check or the alert throws.
                rootBeer.Dispose();
            }
        }
    }
}
