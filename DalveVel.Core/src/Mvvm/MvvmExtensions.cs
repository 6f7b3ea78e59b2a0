/*
 * Fluent binding helpers: one combines several source properties with MvvmCross's add combiner,
 * and the other attaches a BooleanColorConverter.
 */
using System.Linq.Expressions;
using DalveVel.Core.Mvvm.Converters;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Combiners;

namespace DalveVel.Core.Mvvm
{
    public static class MvvmExtensions
    {
        public static MvxFluentBindingDescription<TTarget, TSource> Add<TTarget, TSource>(
            this MvxFluentBindingDescription<TTarget, TSource> binding, params Expression<System.Func<TSource, object>>[] properties) where TTarget : class
        {
            return binding.ByCombining(new MvxAddValueCombiner(), properties);
        }

        public static MvxFluentBindingDescription<TTarget, TSource> WithConversion<TTarget, TSource>(
            this MvxFluentBindingDescription<TTarget, TSource> binding, BooleanColorConverter booleanColorConverter,
            string converterName, params object[] converterParameters) where TTarget : class
        {
            // Only the converter and the parameter array reach MvvmCross's WithConversion, and the
            // converter receives the whole array as its single parameter.
            return binding.WithConversion(booleanColorConverter, converterParameters);
        }
    }
}
