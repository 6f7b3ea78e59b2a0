/*
 * Pairs a visual state with an error message as a Tuple, giving Item1 and Item2 the names State
 * and ErrorMessage.
 */
using System;
using DalveVel.Core.Models;

namespace DalveVel.Core.Helpers.Validators
{
    public class ValidationResult : Tuple<VisualStateEnum, string>
    {
        public ValidationResult(VisualStateEnum item1, string item2) : base(item1, item2)
        {

        }

        public VisualStateEnum State => Item1;

        public string ErrorMessage => Item2;
    }
}
