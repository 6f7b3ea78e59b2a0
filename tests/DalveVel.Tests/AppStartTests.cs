using System.Collections.Generic;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.Database.Native_App;
using DalveVel.Core.ViewModels;
using MvvmCross;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Xunit;

namespace DalveVel.Tests
{
    // The app's start: App.Initialize registers ConnectAppStart; started, it checks the database and hands over
    // to the start strategy, which navigates (through the app's navigation service and view model locator) to
    // the first screen.
    [Collection(nameof(Phone))]
    public class AppStartTests
    {
        [Fact]
        public async Task AFreshPhoneStartsOnTheWelcomeScreen()
        {
            Phone.Start("http://127.0.0.1:9/");
            var presenter = new Presenter();
            Mvx.IoCProvider.RegisterSingleton<IMvxViewDispatcher>(new MvxViewDispatcher(() => presenter));
            // Not rooted, and no database of the old app to upgrade.
            foreach (var quiet in new[] { typeof(IRootDetectionService), typeof(INativeDatabaseService) })
                Mvx.IoCProvider.RegisterSingleton(quiet, Phone.Quiet.Of(quiet));

            await Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();

            Assert.IsType<WelcomeViewModel>(Assert.Single(presenter.Shown));
        }

        private class Presenter : IMvxViewPresenter
        {
            public readonly List<IMvxViewModel> Shown = new List<IMvxViewModel>();

            public Task<bool> Show(MvxViewModelRequest request)
            {
                Shown.Add(((MvxViewModelInstanceRequest)request).ViewModelInstance);
                return Task.FromResult(true);
            }

            public Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(false);

            public Task<bool> Close(IMvxViewModel viewModel) => Task.FromResult(false);
        }
    }
}
