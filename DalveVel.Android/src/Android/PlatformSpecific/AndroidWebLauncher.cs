/*
 * Opens web and mail links in outside apps through ACTION_VIEW intents, with the helpline and
 * purchase addresses taken from the injected environment settings. Each public method funnels into
 * ShowUrl, which queues the intent on the main thread and returns before it starts.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using DalveVel.Core.Helpers;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Android;

namespace DalveVel.Android.PlatformSpecific;

public class AndroidWebLauncher : IWebLauncher
{
    private readonly IEnvironment _currentEnvironment;

    public AndroidWebLauncher(IEnvironment environment)
    {
        _currentEnvironment = environment;
    }

    private void ShowUrl(string url)
    {
        var uiAction = new Action(() =>
        {
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            // When no activity is on top, the intent is dropped without any error.
            if (topActivity.Activity != null)
                topActivity.Activity.StartActivity(intent);
        });
        Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
    }

    public void OpenUrl(string url)
    {
        ShowUrl(url);
    }

    public void SendEmail(string sendTo, string subject)
    {
        // Only spaces are encoded: "Order help" gives "subject=Order%20help", and other reserved
        // characters pass through unchanged.
        var subjectContent = subject.Replace(" ", "%20");
        var emailUrl = $"mailto:{sendTo}?subject={subjectContent}";

        OpenUrl(emailUrl);
    }

    public void ShowContactHelpline()
    {
        OpenUrl(_currentEnvironment.SupportHelpUrl);
    }

    public void ShowPurchaseHolder()
    {
        OpenUrl(_currentEnvironment.PurchaseHolderUrl);
    }
}
