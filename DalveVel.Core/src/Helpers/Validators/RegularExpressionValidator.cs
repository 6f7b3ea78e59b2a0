/*
 * Base validator that checks one string against a pattern each subclass sets in Initialise. This
 * class never calls Initialise itself, so a subclass constructor must. Validate maps the input to
 * a visual state and a message.
 */
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace DalveVel.Core.Helpers.Validators
{
    public abstract class RegularExpressionValidator : Validator<string>
    {
        protected abstract void Initialise();

        protected string RegularExpression { get; set; }

        protected RegularExpressionValidator() : base() { }

        public RegularExpressionValidator(string errorMessage) : base(errorMessage) { }

        /// <summary>
        /// More than one argument throws. A null array, a missing first item or an empty string
        /// gives Neutral with no message; a non-matching string gives Wrong with ErrorMessage; a
        /// match gives Correct. With the password pattern, "abc" gives Wrong and "" gives Neutral.
        /// </summary>
        public override ValidationResult Validate(params string[] args)
        {
            if (args != null && args.Length > 1)
            {
                throw new ArgumentException("Too many arguments");
            }

            // The Regex is built before the input checks, so a null RegularExpression throws even
            // for empty input.
            var regex = new Regex(RegularExpression);
            if (args == null)
            {
                return new ValidationResult(VisualStateEnum.Neutral, String.Empty);
            }

            var txt = args.FirstOrDefault();
            if (txt == null)
            {
                return new ValidationResult(VisualStateEnum.Neutral, String.Empty);
            }
            if (string.IsNullOrEmpty(txt))
            {
                return new ValidationResult(VisualStateEnum.Neutral, String.Empty);
            }

            if (!regex.IsMatch(txt))
            {
                return new ValidationResult(VisualStateEnum.Wrong, ErrorMessage);
            }

            return new ValidationResult(VisualStateEnum.Correct, String.Empty);
        }
    }
}
