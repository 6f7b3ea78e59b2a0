/*
 * Checks that two strings are equal. An empty or missing first value gives a neutral state with no
 * message. An empty or missing second value gives the wrong state with the inherited error
 * message. Otherwise, equal strings are correct. Passing more than two arguments, or exactly one,
 * throws ArgumentException.
 */
using System;
using System.Linq;
using DalveVel.Core.Models;

namespace DalveVel.Core.Helpers.Validators
{
    public class ValuesMatchValidator : Validator<string>, IValuesMatchValidator
    {
        public override ValidationResult Validate(params string[] args)
        {
            if (args.Length > 2)
                throw new ArgumentException("Too many arguments");
            // With no arguments at all, the first value reads as null below, so Validate() returns
            // Neutral.
            if (args.Length == 1)
                throw new ArgumentException("Missing argument");

            if (args == null)
                return new ValidationResult(VisualStateEnum.Neutral, string.Empty);

            if (args.FirstOrDefault() == null)
                return new ValidationResult(VisualStateEnum.Neutral, string.Empty);

            if (string.IsNullOrEmpty(args.FirstOrDefault()))
                return new ValidationResult(VisualStateEnum.Neutral, string.Empty);

            if (args.ElementAtOrDefault(1) == null)
                return new ValidationResult(VisualStateEnum.Wrong, ErrorMessage);

            if (string.IsNullOrEmpty(args.ElementAtOrDefault(1)))
                return new ValidationResult(VisualStateEnum.Wrong, ErrorMessage);

            // The == comparison is ordinal and case-sensitive, so "Ab" against "ab" gives Wrong.
            return (args.FirstOrDefault() == args.ElementAtOrDefault(1)) ? new ValidationResult(VisualStateEnum.Correct, string.Empty) : new ValidationResult(VisualStateEnum.Wrong, ErrorMessage);
        }
    }
}
