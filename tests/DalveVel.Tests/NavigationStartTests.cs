using System.Linq;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Home;
using MvvmCross;
using Xunit;

namespace DalveVel.Tests
{
    // The launcher starts the app (SplashScreen: Setup, App.Initialize, ConnectAppStart) and the start strategy
    // picks the first screen. (A fresh phone's welcome screen is AppStartTests'.)
    [Collection(nameof(Phone))]
    public class NavigationStartTests
    {
        [Fact]
        public void SignedInUserWithHolderAndProfileOpensHome()
        {
            var phone = Phone.Start("http://127.0.0.1:9/");
            Phone.SignIn();
            Mvx.IoCProvider.Resolve<IAlgorithmDataProvider>().InsertDeviceRecord(new DeviceRecord("user-1", "dev-1", "Holder", null) { IsActive = true });
            var profile = Mvx.IoCProvider.Resolve<IProfileService>();
            Assert.True(profile.SaveLastPeriod(SystemDate.Today.AddDays(-10), null) && profile.SaveCycleLength(28, 1));

            Phone.Start("http://127.0.0.1:9/", phone);
            // Setup registers AndroidRootViewModel as the RootViewModel, so the home screen is made as that.
            Assert.Equal(new[] { typeof(AndroidRootViewModel) }, Phone.Screens.Select(s => s.GetType()));
        }
    }
}
