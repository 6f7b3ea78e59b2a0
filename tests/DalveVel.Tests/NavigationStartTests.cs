using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using DalveVel.Android;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.ViewModels.Home;
using MvvmCross;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Xunit;

namespace DalveVel.Tests
{
    // The launcher starts the app (SplashScreen: Setup, App.Initialize, ConnectAppStart) and the start strategy
    // picks the first screen; the screens the navigation service asks for are recorded instead of shown.
    // (A fresh phone's welcome screen is AppStartTests'.)
    [Collection(nameof(Phone))]
    public class NavigationStartTests
    {
        private class Screens : IMvxViewPresenter
        {
            public readonly List<Type> Asked = new List<Type>();
            public readonly TaskCompletionSource<bool> First = new TaskCompletionSource<bool>();
            public Task<bool> Show(MvxViewModelRequest request) { Asked.Add(request.ViewModelType); First.TrySetResult(true); return Task.FromResult(true); }
            public Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(true);
            public Task<bool> Close(IMvxViewModel viewModel) => Task.FromResult(true);
        }

        // The presenter is swapped in once Setup has run (the splash screen is created) and before the app starts.
        internal static List<Type> Launch()
        {
            var screens = new Screens();
            EventHandler<ActivityStateEventArgs> hook = (s, e) =>
            {
                if (e.State == "Created" && e.Activity is SplashScreen)
                    Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(screens);
            };
            global::Android.App.Phone.ActivityStateChanged += hook;
            try
            {
                global::Android.App.Phone.LaunchMainActivity(typeof(SplashScreen).Assembly);
                Assert.True(screens.First.Task.Wait(TimeSpan.FromSeconds(30)), string.Join("\n", Looper.UnhandledErrors));
            }
            finally
            {
                global::Android.App.Phone.ActivityStateChanged -= hook;
            }
            return screens.Asked;
        }

        internal static void FreshPhone() => System.Environment.SetEnvironmentVariable("DALVEVEL_DEVICE_DIR",
            Path.Combine(Path.GetTempPath(), "dalvevel-nav-" + Guid.NewGuid().ToString("N")));

        // The user record the app keeps after a sign-in.
        internal static void SignIn() => Assert.True(Mvx.IoCProvider.Resolve<IUserService>().CreateNewUser(
            new UserRecord("a@b.example", "secret1", "user-1", 1234) { LoggedIn = YesNoEnum.Yes }));

        [Fact]
        public void SignedInUserWithHolderAndProfileOpensHome()
        {
            FreshPhone();
            Launch();
            SignIn();
            Mvx.IoCProvider.Resolve<IAlgorithmDataProvider>().InsertDeviceRecord(new DeviceRecord("user-1", "dev-1", "Holder", null) { IsActive = true });
            var profile = Mvx.IoCProvider.Resolve<IProfileService>();
            Assert.True(profile.SaveLastPeriod(SystemDate.Today.AddDays(-10), null) && profile.SaveCycleLength(28, 1));

            // Setup registers AndroidRootViewModel as the RootViewModel, so the home screen is made as that.
            Assert.Equal(new[] { typeof(AndroidRootViewModel) }, Launch());
        }
    }
}
