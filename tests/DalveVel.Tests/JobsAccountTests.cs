// Jobs of the welcome and account screens, driven on the stand-in phone (see JobsDevice).
using System;
using System.IO;
using Xunit;

namespace DalveVel.Tests
{
    // One phone at a time: the jobs wait on the app as a user would, and several phones at once slow each other.
    [Collection("Jobs")]
    public class JobsAccountTests
    {
        /// <summary>
        /// The holder question is answered with Yes. After going back from how-to-use, the welcome
        /// screen must not ask it again.
        /// </summary>
        [Fact]
        public void Welcome_asks_for_a_holder_once_and_shows_how_to_use()
        {
            using var phone = new JobsDevice();
            phone.Shows("WelcomeView", "Got a holder?");
            phone.Do("dialog Yes", "tap HowToUseButton");
            // The how-to-use page is a web page on the loopback servers that JobsDevice started.
            phone.Shows("HowToUseView", "WebPage \"http://127.0.0.1");
            phone.Do("back");
            phone.Shows("WelcomeView");
            phone.ShowsNot("Got a holder?");
        }

        [Fact]
        public void Create_account_agree_terms_and_activate()
        {
            using var phone = new JobsDevice();
            // CreateAccount ends on SetupReaderView. The activation mail's subject must also be
            // among the recorded mails.
            phone.CreateAccount();
            Assert.Contains("Activate your DalveVel account", phone.Mails);
        }

        [Fact]
        public void Create_account_asks_for_the_repeat_again_when_the_password_changes()
        {
            using var phone = new JobsDevice();
            phone.Do("dialog Yes", "tap CreateAccountButton", $"type EmailAddress {phone.Email}", $"type Password {JobsDevice.Password}", $"type RepeatPassword {JobsDevice.Password}");
            phone.Shows("CreateAccount: Button");
            // The new value differs from the repeat only in its last digit. That is enough to hide
            // the button and show the mismatch message.
            phone.Do("type Password Kettle-Harbour-Violet-43");
            phone.Shows("Passwords do not match");
            phone.ShowsNot("CreateAccount: Button");
        }

        [Fact]
        public void Sign_in_fails_with_a_wrong_password_then_succeeds()
        {
            using var phone = new JobsDevice();
            phone.CreateAccount();
            // A new phone has an empty data folder, so this sign-in must succeed against the
            // account on the server.
            phone.NewPhone();
            phone.Do("dialog Yes", "tap LoginButton", $"type emailAddress {phone.Email}", "type password Wrong-Password-99", "tap signIn");
            phone.Shows("Sign in failed");
            // The failure dialog is closed with Try again. The account has no holder yet, so
            // sign-in lands on setting one up.
            phone.Do("dialog Try again", $"type password {JobsDevice.Password}", "tap signIn");
            phone.Shows("SetupReaderView");
        }

        [Fact]
        public void Forgotten_password_sends_a_reset_mail()
        {
            using var phone = new JobsDevice();
            phone.CreateAccount();
            phone.NewPhone();
            phone.Do("dialog Yes", "tap LoginButton", "tap forgotPassword", $"type emailaddress {phone.Email}", "tap resetpassword");
            // The reset mail is recognised by its address and its subject in the mail log.
            Assert.Contains($"To: {phone.Email} | Subject: Reset", phone.Mails);
        }

        [Fact]
        public void My_account_shows_the_email()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            phone.Menu("My Account");
            phone.Shows("MenuAccountView", phone.Email);
        }

        [Fact]
        public void Sign_out_returns_to_welcome_and_stays_signed_out()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            phone.Menu("My Account");
            phone.Do("tap signOutButton");
            phone.Shows("WelcomeView");
            // Rebooting restarts the app, and it still opens on welcome, so the sign-out was kept.
            phone.Do("reboot");
            phone.Shows("WelcomeView");
        }

        [Fact]
        public void Change_email_confirms_the_new_address()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            var newEmail = "new." + phone.Email;
            phone.Menu("My Account");
            phone.Do("tap email_view", $"type emailEdit {newEmail}", $"type repeatEmailEdit {newEmail}", $"type passwordEdit {JobsDevice.Password}", "tap sendEmailButton");
            phone.Shows("ActivateAccountView");
            // The activation link goes to the new address, not the old one.
            phone.OpenMailLink(newEmail);
            phone.Do("tap emailActivated");
            phone.Shows("WelcomeView");
            phone.NewPhone();
            // The holder question is asked afresh on the new phone. The new address then signs in
            // straight to the home screen.
            phone.Do("dialog Yes", "tap LoginButton", $"type emailAddress {newEmail}", $"type password {JobsDevice.Password}", "tap signIn");
            phone.Shows("RootView");
        }

        [Fact]
        public void Change_password_then_sign_in_with_the_new_one()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            const string newPassword = "Lantern-Meadow-Copper-77";
            phone.Menu("My Account");
            phone.Do("tap password_view", $"type currentPassword {JobsDevice.Password}", $"type newpassword {newPassword}", $"type repeatnewpassword {newPassword}", "tap submitChange");
            phone.Shows("Password changed");
            // Sign in on the password-changed dialog leads to welcome, not to the home screen; the
            // user signs in again.
            phone.Do("dialog Sign in");
            phone.Shows("WelcomeView");
            phone.Do("tap LoginButton", $"type emailAddress {phone.Email}", $"type password {newPassword}", "tap signIn");
            phone.Shows("RootView");
        }

        [Fact]
        public void Delete_account_ends_on_welcome_and_the_account_is_gone()
        {
            using var phone = new JobsDevice();
            phone.Onboard();
            phone.Menu("My Account");
            phone.Do("tap deleteAccount", $"type confirmPasswordEdit {JobsDevice.Password}", "tap deleteButton");
            phone.Shows("WelcomeView");
            // No "dialog Yes" is needed here: this phone already answered the holder question
            // during onboarding.
            phone.Do("tap LoginButton", $"type emailAddress {phone.Email}", $"type password {JobsDevice.Password}", "tap signIn");
            phone.Shows("Sign in failed");
        }

        [Fact]
        public void Upgrade_from_the_old_app_sends_its_database_and_ends_on_welcome()
        {
            // Before the phone starts, the prepare step writes a file at the old app's database
            // path, databases/Connect.db.
            using var phone = new JobsDevice(dir =>
            {
                Directory.CreateDirectory(Path.Combine(dir, "databases"));
                File.WriteAllText(Path.Combine(dir, "databases", "Connect.db"), "old app data");
            });
            // The upgrade screen may already have gone by the first screen. Waiting is only needed
            // while it is still shown.
            if (phone.Screen.Contains("UpgradeView"))
                phone.Do("wait 30");
            phone.Shows("WelcomeView");
            if (File.Exists(Path.Combine(phone.DataDir, "databases", "Connect.db")))
                phone.Fail("the old app's database is still there");
        }
    }
}
