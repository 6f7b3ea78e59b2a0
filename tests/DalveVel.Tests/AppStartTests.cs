using DalveVel.Core.ViewModels;
using Xunit;

namespace DalveVel.Tests
{
    // The app's start: the launcher's splash screen runs Setup, whose App.Initialize registers ConnectAppStart;
    // started, it checks the database and hands over to the start strategy, which navigates (through the app's
    // navigation service, view model locator and presenter) to the first screen.
    [Collection(nameof(Phone))]
    public class AppStartTests
    {
        [Fact]
        public void AFreshPhoneStartsOnTheWelcomeScreen()
        {
            Phone.Start("http://127.0.0.1:9/");

            Assert.IsType<WelcomeViewModel>(Assert.Single(Phone.Screens));
        }
    }
}
