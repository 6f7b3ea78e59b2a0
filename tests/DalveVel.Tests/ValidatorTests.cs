/*
 * Starts the app, resolves the e-mail and password validators it registers, and checks the visual
 * state each returns for a few sample inputs.
 */
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Models;
using MvvmCross;
using Xunit;

namespace DalveVel.Tests
{
    // The account screens check e-mail and password with the validators CommonSetup registers.
    [Collection(nameof(Phone))]
    public class ValidatorTests
    {
        [Fact]
        public void EmailAndPasswordValidatorsAcceptOnlyWellFormedValues()
        {
            Phone.Start("http://127.0.0.1:9/");
            var email = Mvx.IoCProvider.Resolve<IEmailValidator>();
            var password = Mvx.IoCProvider.Resolve<IPasswordValidator>();

            Assert.Equal(VisualStateEnum.Correct, email.Validate("Bad e-mail", "anna@test.example").State);
            var wrong = email.Validate("Bad e-mail", "anna@test");
            // A rejected value carries back the message passed in. An address whose domain has no
            // dot is rejected.
            Assert.Equal((VisualStateEnum.Wrong, "Bad e-mail"), (wrong.State, wrong.ErrorMessage));
            Assert.Equal(VisualStateEnum.Wrong, email.Validate("Bad e-mail", "anna test@test.example").State);
            // An empty field is neutral, not wrong.
            Assert.Equal(VisualStateEnum.Neutral, email.Validate("Bad e-mail", "").State);

            // "Abc123" passes while "abc123" (no capital letter) and "Ab1" (three characters)
            // fail.
            Assert.Equal(VisualStateEnum.Correct, password.Validate("Weak", "Abc123").State);
            Assert.Equal(VisualStateEnum.Wrong, password.Validate("Weak", "abc123").State);
            Assert.Equal(VisualStateEnum.Wrong, password.Validate("Weak", "Ab1").State);
        }
    }
}
