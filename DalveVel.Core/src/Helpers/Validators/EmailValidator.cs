using DalveVel.Core.Localisation;

namespace DalveVel.Core.Helpers.Validators
{
    /// <summary>
    /// Checks the shape of an e-mail address; the default error text is the sign-in one.
    /// </summary>
    public sealed class EmailValidator : RegularExpressionValidator, IEmailValidator
    {
        public EmailValidator()
        {
            Initialise();
            ErrorMessage = CoreText.CT_SignIn_Email_Error_Label;
        }

        public EmailValidator(string errorMessage) : base(errorMessage)
        {
            Initialise();
        }

        protected override void Initialise()
        {
            // A local part, "@", and a domain with at least one dot, with no whitespace or second
            // "@"; for example, "jo@mail.example" passes and "jo@mail" fails.
            RegularExpression = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
        }
    }
}
