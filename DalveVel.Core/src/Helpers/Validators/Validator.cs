/*
 * Base for validators of type T that keep an error message; the two-argument Validate can replace
 * that message before calling the abstract Validate.
 */
namespace DalveVel.Core.Helpers.Validators
{
    public abstract class Validator<T> : IValidator<T>
    {
        public abstract ValidationResult Validate(params T[] args);

        /// <summary>
        /// A non-empty errorMsg replaces ErrorMessage for this call and all later ones; null or
        /// empty keeps the current message.
        /// </summary>
        public virtual ValidationResult Validate(string errorMsg, params T[] args)
        {
            if (!string.IsNullOrEmpty(errorMsg))
            {
                ErrorMessage = errorMsg;
            }

            return Validate(args);
        }

        protected Validator()
        {
        }

        public Validator(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }
    }
}
