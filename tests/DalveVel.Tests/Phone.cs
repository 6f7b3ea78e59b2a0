using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using DalveVel.Android;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Xunit;

namespace DalveVel.Tests
{
    /// <summary>
    /// The phone for the tests: the app installed on the stand-in phone and started as its launcher starts it
    /// (SplashScreen runs the app's Setup and the app start, which migrates the databases and shows the first screen).
    /// The app's own platform services run: its files, secure storage and databases live in the phone's data folder.
    /// The phone and MvvmCross's container are one per process, so the tests using it run one at a time.
    /// </summary>
    [CollectionDefinition(nameof(Phone), DisableParallelization = true)]
    public class Phone
    {
        /// <summary>
        /// Closes the app if it runs, then starts it on the data folder (a fresh one, a new install, when none is
        /// given) with the servers at serverUrl, and waits for its first screen. Returns the data folder.
        /// </summary>
        public static string Start(string serverUrl, string dataFolder = null)
        {
            foreach (var activity in global::Android.App.Phone.Activities)
                activity.Finish();
            Looper.MainLooper.WaitIdle();
            dataFolder ??= Directory.CreateTempSubdirectory("dalvevel-phone").FullName;
            System.Environment.SetEnvironmentVariable("DALVEVEL_DEVICE_DIR", dataFolder);
            System.Environment.SetEnvironmentVariable("DALVEVEL_SERVER_URL", serverUrl);
            var errors = Looper.UnhandledErrors.Count;
            var shown = new TaskCompletionSource<bool>();
            EventHandler<ActivityStateEventArgs> first = (s, e) =>
            {
                if (e.State == "Resumed" && !(e.Activity is SplashScreen))
                    shown.TrySetResult(true);
            };
            global::Android.App.Phone.ActivityStateChanged += first;
            try
            {
                global::Android.App.Phone.LaunchMainActivity(typeof(SplashScreen).Assembly);
                for (var i = 0; i < 300 && !shown.Task.IsCompleted && Looper.UnhandledErrors.Count == errors; i++)
                    shown.Task.Wait(100);
                Assert.True(shown.Task.IsCompleted, string.Join("\n", Looper.UnhandledErrors.Skip(errors)));
            }
            finally
            {
                global::Android.App.Phone.ActivityStateChanged -= first;
            }
            Looper.MainLooper.WaitIdle();
            return dataFolder;
        }

        /// <summary>The view models of the screens on the phone, bottom first.</summary>
        public static IEnumerable<IMvxViewModel> Screens =>
            global::Android.App.Phone.Activities.Where(a => !a.IsFinishing).OfType<IMvxView>().Select(v => v.ViewModel);

        /// <summary>
        /// Waits (up to 10 s) for the dialog with the title or message and taps its button as the user would.
        /// Returns the dialog.
        /// </summary>
        public static async Task<AlertDialog> Tap(string dialog, string button)
        {
            AlertDialog shown = null;
            for (var i = 0; i < 100 && (shown = Dialog(dialog)) == null; i++)
                await Task.Delay(100);
            Assert.True(shown != null, "No dialog " + dialog + " but: " + string.Join(", ", global::Android.App.Phone.Dialogs.Select(d => d.Title)));
            Looper.MainLooper.Invoke(() => shown.Buttons.Values.Single(b => b.Text == button).PerformClick());
            return shown;
        }

        /// <summary>The dialog on the phone with the title or message, if one shows.</summary>
        public static AlertDialog Dialog(string text) =>
            global::Android.App.Phone.Dialogs.OfType<AlertDialog>().LastOrDefault(d => d.Title == text || d.Message == text);

        /// <summary>Opens the link of the last mail sent to the address, as its reader would.</summary>
        public static async Task OpenLink(StringWriter mail, string address)
        {
            var link = mail.ToString().Split('\n').Last(l => l.Contains("To: " + address + " ")).Split("Link: ")[1].Trim();
            using var http = new HttpClient();
            (await http.GetAsync(link)).EnsureSuccessStatusCode();
        }

        /// <summary>The user record the app keeps after a sign-in.</summary>
        public static void SignIn() => Assert.True(Mvx.IoCProvider.Resolve<IUserService>().CreateNewUser(
            new UserRecord("a@b.example", "secret1", "user-1", 1234) { LoggedIn = YesNoEnum.Yes }));
    }
}
