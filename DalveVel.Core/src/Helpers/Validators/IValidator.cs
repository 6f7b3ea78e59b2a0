/*
 * Validates a params array of values, optionally with an error message given by the caller, and
 * returns a ValidationResult.
 */
using DalveVel.Core.Services.Database.Models;
using MvvmCross;

namespace DalveVel.Core.Helpers.Validators
{
    public interface IValidator<T>
    {
        ValidationResult Validate(params T[] args);

        ValidationResult Validate(string errorMsg, params T[] args);

        string ErrorMessage { get; }
    }
}
