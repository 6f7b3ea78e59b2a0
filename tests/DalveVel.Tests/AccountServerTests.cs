/*
 * Runs account jobs through the app's IAccountService against servers that the constructor starts
 * and Dispose stops. xUnit builds a new instance for each test, so each test gets its own servers
 * and a newly started phone pointed at them. The breach list given to the servers holds one entry,
 * made from BreachedPassword, and the mail writer _mail is where Phone.OpenLink finds activation
 * links. Sharing the Phone collection keeps these tests from running in parallel with the other
 * phone tests.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Servers;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using Xunit;

namespace DalveVel.Tests
{
    // Account jobs through the app's AccountService against the account server on a free loopback port.
    [Collection(nameof(Phone))]
    public class AccountServerTests : IDisposable
    {
        private static readonly string BreachedPassword = "Password123!";
        private readonly StringWriter _mail = new StringWriter();
        private readonly WebApplication _servers;

        public AccountServerTests()
        {
            // The single breach entry is the upper-case hex SHA-1 of the password's UTF-8 bytes
            // followed by ":42".
            _servers = DalveVelServers.Start(0, new[] { Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(BreachedPassword))) + ":42" }, _mail);
            Phone.Start(_servers.BaseUrl());
        }

        public void Dispose() => _servers.StopAsync().GetAwaiter().GetResult();

        [Fact]
        public async Task AccountSignsInOnlyAfterActivationAndAfterAPasswordChangeOnlyWithTheNewPassword()
        {
            var accounts = Mvx.IoCProvider.Resolve<IAccountService>();
            Assert.True(await accounts.CreateAccountAsync("anna@test.example", "Old-pass-1"));
            // Until the account is activated, even the right password gives
            // ApiStatusEmailNotVerified.
            Assert.IsType<ApiStatusEmailNotVerified>(await accounts.LoginAsync("anna@test.example", "Old-pass-1"));

            // Opening the link from the mail sent to this address activates the account, so the
            // same login now succeeds.
            await Phone.OpenLink(_mail, "anna@test.example");
            Assert.IsType<ApiStatusOk>(await accounts.LoginAsync("anna@test.example", "Old-pass-1"));

            // The change is started here and awaited only after Phone.Tap has answered the
            // change-password alert.
            var changed = accounts.SendUpdatePasswordAsync("anna@test.example", "New-pass-2", "Old-pass-1");
            await Phone.Tap(CoreText.CT_Alert_ChangePassword_Title, CoreText.CT_Alert_Common_SignIn_Button);
            Assert.True(await changed);
            // After the change, the old password gets the same ApiStatusUserNotFound as any wrong
            // password.
            Assert.IsType<ApiStatusUserNotFound>(await accounts.LoginAsync("anna@test.example", "Old-pass-1"));
            Assert.IsType<ApiStatusOk>(await accounts.LoginAsync("anna@test.example", "New-pass-2"));
        }

        [Fact]
        public async Task WrongPasswordsFailThenLockTheAccountAndABreachedPasswordIsFound()
        {
            var accounts = Mvx.IoCProvider.Resolve<IAccountService>();
            await accounts.CreateAccountAsync("ben@test.example", "Right-pass-1");
            await Phone.OpenLink(_mail, "ben@test.example");

            Assert.IsType<ApiStatusUserNotFound>(await accounts.LoginAsync("ben@test.example", "Wrong-pass-1"));
            Assert.IsType<ApiStatusUserNotFound>(await accounts.LoginAsync("ben@test.example", "Wrong-pass-2"));
            // The third wrong attempt in a row locks the account. From then on, the right password
            // also gets ApiAccountLocked.
            Assert.IsType<ApiAccountLocked>(await accounts.LoginAsync("ben@test.example", "Wrong-pass-3"));
            Assert.IsType<ApiAccountLocked>(await accounts.LoginAsync("ben@test.example", "Right-pass-1"));

            var strength = Mvx.IoCProvider.Resolve<IPasswordStrengthCalculator>();
            // The first password matches the entry seeded in the constructor; the account's
            // password does not.
            Assert.True(await strength.IsPasswordBreached(BreachedPassword));
            Assert.False(await strength.IsPasswordBreached("Right-pass-1"));
        }
    }
}
