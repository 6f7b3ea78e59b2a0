/*
 * A string validator whose ErrorMessage is redeclared with new to add a setter.
 */
using DalveVel.Core.Services.Database.Models;
using MvvmCross;

namespace DalveVel.Core.Helpers.Validators
{
    public interface IValuesMatchValidator : IValidator<string>
    {
        new string ErrorMessage { get; set; }
    }
}
