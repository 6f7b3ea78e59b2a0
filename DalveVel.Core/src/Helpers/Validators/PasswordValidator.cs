/*
 * Password rule: at least six characters, none of them whitespace, with at least one lowercase
 * letter, one uppercase letter and one digit.
 */
using DalveVel.Core.Localisation;

namespace DalveVel.Core.Helpers.Validators
{
    public sealed class PasswordValidator : RegularExpressionValidator, IPasswordValidator
    {
        /// <summary>
        /// Uses the localized description as the message; the other constructor keeps the caller's
        /// message.
        /// </summary>
        public PasswordValidator()
        {
            Initialise();
            ErrorMessage = CoreText.CT_CreateAccount_Password_Description_Label;
        }

        public PasswordValidator(string errorMessage) : base(errorMessage)
        {
            Initialise();
        }

        protected override void Initialise()
        {
            // Example: "Abc123" matches; "abc123" lacks an uppercase letter and "Ab 1234" contains
            // a space, so both fail.
            RegularExpression = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])[^\s]{6,}$";
        }
    }
}
