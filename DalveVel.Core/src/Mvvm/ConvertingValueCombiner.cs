/*
 * Value combiner that builds a string by replacing every XX in the first bound value with the
 * second value.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.SourceSteps;
using MvvmCross.Binding.Combiners;
using MvvmCross.Converters;

namespace DalveVel.Core.Mvvm
{
    public class ConvertingValueCombiner : MvxValueCombiner
    {
        public string MatchString { get; set; }

        private readonly IMvxValueConverter _converter;
        
        public ConvertingValueCombiner(IMvxValueConverter converter)
        {
            _converter = converter;
        }
        public ConvertingValueCombiner()
        {
            
        }

        /// <summary>
        /// Reads one or two source steps; if any value read is unset, the base combiner decides.
        /// The primary value is turned into a string, with null becoming empty, and each XX is
        /// replaced by the secondary value, converted to a string by _converter when one is given.
        /// Example: primary "Hello XX" and secondary 3 give "Hello 3". With one step the secondary
        /// stays null, so, without a converter, XX is removed. With three or more steps neither
        /// value is read and the result starts from an empty string.
        /// </summary>
        public override bool TryGetValue(IEnumerable<IMvxSourceStep> steps, out object value)
        {
            object secondary = null;
            object primary = null;
            if (steps.Count() == 1)
            {
                primary = steps.FirstOrDefault()?.GetValue();
                if (primary == MvxBindingConstant.UnsetValue) return base.TryGetValue(steps, out value);
            }
            else if (steps.Count() == 2)
            {
                primary = steps.FirstOrDefault()?.GetValue();
                if (primary == MvxBindingConstant.UnsetValue) return base.TryGetValue(steps, out value);
                secondary = steps.ElementAt(1)?.GetValue();
                if (secondary == MvxBindingConstant.UnsetValue) return base.TryGetValue(steps, out value);
            }
            
            if (_converter != null)
                value = (primary?.ToString() ?? string.Empty).Replace("XX", (string)_converter.Convert(secondary, typeof(string), null, CultureInfo.CurrentCulture));
            else
                value = (primary?.ToString() ?? string.Empty).Replace("XX", secondary?.ToString());

            return true;

        }
    }
}
