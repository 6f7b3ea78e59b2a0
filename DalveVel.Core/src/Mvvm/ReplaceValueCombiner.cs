/*
 * Binding combiner that replaces every occurrence of MatchString inside a source string with a
 * bound value. With one source step, that step supplies the replacement and SourceString must
 * already be set; with two steps, the first supplies the source text and the second the
 * replacement. Unset values fall back to the base combiner.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Binding.Bindings.SourceSteps;
using MvvmCross.Binding.Combiners;
using MvvmCross.Converters;

namespace DalveVel.Core.Mvvm
{
    public class ReplaceValueCombiner : MvxValueCombiner
    {

        /// <summary>
        /// The text searched for inside the source string, for example "{name}".
        /// </summary>
        public string MatchString { get; set; }
        public string SourceString { get; set; }

        public override bool TryGetValue(IEnumerable<IMvxSourceStep> steps, out object value)
        {
            object replaceValue = null;
            object sourceValue = null;

            if (steps.Count() == 1)
            {
                replaceValue = steps.FirstOrDefault()?.GetValue();
                if (replaceValue == MvxBindingConstant.UnsetValue)
                    return base.TryGetValue(steps, out value);
            }
            else if (steps.Count() == 2)
            {
                sourceValue = steps.FirstOrDefault()?.GetValue();
                if (sourceValue == null || sourceValue == MvxBindingConstant.UnsetValue)
                    return base.TryGetValue(steps, out value);

                // Stored in the property, so the text stays in place for later evaluations of this
                // combiner.
                SourceString = sourceValue.ToString();

                replaceValue = steps.ElementAt(1)?.GetValue();
                if (replaceValue == MvxBindingConstant.UnsetValue)
                    return base.TryGetValue(steps, out value);
            }

            try
            {
                string replacementValue = replaceValue?.ToString();
                // Example: SourceString "Hello {name}", MatchString "{name}" and replacement "Ann"
                // give "Hello Ann"; a null replacement removes every match instead.
                value = SourceString.Replace(MatchString, replacementValue);
            }
            catch (System.InvalidCastException)
            {
                return base.TryGetValue(steps, out value);
            }

            return true;
        }
    }
}
