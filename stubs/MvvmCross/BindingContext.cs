// Stands in for MvvmCross (MvvmCross.Binding.BindingContext: binding contexts and the fluent binding API), written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Combiners;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;
        void DelayBind(Action action);
        void AddBinding(object target, IMvxUpdateableBinding binding, object clearKey = null);
        void ClearBindings(object clearKey);
        void ClearAllBindings();
    }

    /// <summary>
    /// Holds the bindings of one view and hands them the data context. Delayed binding actions run
    /// when a data context is there (at once, or when it is next set).
    /// </summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<(object clearKey, IMvxUpdateableBinding binding)> _bindings = new List<(object, IMvxUpdateableBinding)>();
        private readonly List<Action> _delayedActions = new List<Action>();
        private object _dataContext;

        public MvxBindingContext() { }

        public MvxBindingContext(object dataContext)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var (_, binding) in _bindings.ToList())
                    binding.DataContext = value;
                var delayed = _delayedActions.ToList();
                _delayedActions.Clear();
                foreach (var action in delayed)
                    action();
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void DelayBind(Action action)
        {
            if (_dataContext != null)
                action();
            else
                _delayedActions.Add(action);
        }

        public void AddBinding(object target, IMvxUpdateableBinding binding, object clearKey = null)
        {
            _bindings.Add((clearKey ?? target, binding));
            if (_dataContext != null)
                binding.DataContext = _dataContext;
        }

        public void ClearBindings(object clearKey)
        {
            foreach (var entry in _bindings.Where(b => Equals(b.clearKey, clearKey)).ToList())
            {
                _bindings.Remove(entry);
                entry.binding.Dispose();
            }
        }

        public void ClearAllBindings()
        {
            var all = _bindings.ToList();
            _bindings.Clear();
            _delayedActions.Clear();
            foreach (var (_, binding) in all)
                binding.Dispose();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static void ClearAllBindings(this IMvxBindingContextOwner owner) => owner.BindingContext?.ClearAllBindings();

        public static void DelayBind(this IMvxBindingContextOwner owner, Action action) => owner.BindingContext.DelayBind(action);

        public static void AddBinding(this IMvxBindingContextOwner owner, object target, IMvxUpdateableBinding binding, object clearKey = null)
            => owner.BindingContext.AddBinding(target, binding, clearKey);

        public static object DataContext(this IMvxBindingContextOwner owner) => owner.BindingContext?.DataContext;

        public static MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>(this TOwningTarget owner)
            where TOwningTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwningTarget, TSource>(owner);

        /// <summary>
        /// Makes the binding a description asks for and adds it to the owner's context; a binding
        /// that cannot be made (no such target, no target binding) is skipped.
        /// </summary>
        public static bool TryBind(this IMvxBindingContextOwner owner, object target, MvxBindingDescription description, object clearKey = null)
        {
            if (owner?.BindingContext == null || target == null)
                return false;
            var targetName = description.TargetName;
            if (string.IsNullOrEmpty(targetName)
                && Mvx.IoCProvider.TryResolve<IMvxBindingNameRegistry>(out var names))
                names.TryDefaultBindingName(target.GetType(), out targetName);
            if (!Mvx.IoCProvider.TryResolve<IMvxTargetBindingFactoryRegistry>(out var registry)
                || !registry.TryCreateBinding(target, targetName, out var targetBinding))
                return false;
            try
            {
                owner.BindingContext.AddBinding(target, new MvxFullBinding(description, targetBinding), clearKey);
                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Binding skipped: " + e.Message);
                targetBinding.Dispose();
                return false;
            }
        }
    }

    /// <summary>Turns a bound command into one that always runs with the given parameter.</summary>
    public class MvxCommandParameterValueConverter : MvxValueConverter<ICommand, ICommand>
    {
        protected override ICommand Convert(ICommand value, Type targetType, object parameter, CultureInfo culture)
            => value == null ? null : new ParameterCommand(value, parameter);

        private sealed class ParameterCommand : ICommand
        {
            private readonly ICommand _inner;
            private readonly object _parameter;

            public ParameterCommand(ICommand inner, object parameter)
            {
                _inner = inner;
                _parameter = parameter;
            }

            public event EventHandler CanExecuteChanged
            {
                add => _inner.CanExecuteChanged += value;
                remove => _inner.CanExecuteChanged -= value;
            }

            public bool CanExecute(object parameter) => _inner.CanExecute(_parameter);
            public void Execute(object parameter) => _inner.Execute(_parameter);
        }
    }

    public static class MvxPropertyPath
    {
        /// <summary>"vm => vm.A.B.C" gives "A.B.C"; "vm => vm" gives "".</summary>
        public static string From(LambdaExpression expression)
        {
            // Only Convert nodes, member accesses and the lambda's parameter are walked, so an
            // indexer step such as vm => vm.Items[0] throws ArgumentException in this stub,
            // whereas MvvmCross's expression parser turns indexer steps into path parts.
            var names = new List<string>();
            var current = expression.Body;
            while (true)
            {
                if (current is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                    current = unary.Operand;
                else if (current is MemberExpression member)
                {
                    names.Insert(0, member.Member.Name);
                    current = member.Expression;
                }
                else if (current is ParameterExpression || current == null)
                    break;
                else
                    throw new ArgumentException("Unsupported binding expression: " + expression);
            }
            return string.Join(".", names);
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : MvxApplicable where TTarget : class
    {
        private readonly IMvxBindingContextOwner _owner;
        private readonly TTarget _target;
        private readonly MvxBindingDescription _description = new MvxBindingDescription();
        private MvxSourceStepDescription _source = new MvxPathSourceStepDescription { SourcePropertyPath = "" };
        private string _converterName;
        private IMvxValueConverter _converter;
        private object _converterParameter;
        private object _fallbackValue;

        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
        {
            _owner = owner;
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            _description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
            => For(MvxPropertyPath.From(targetProperty));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            _source = new MvxPathSourceStepDescription { SourcePropertyPath = sourcePropertyPath };
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
            => To(MvxPropertyPath.From(sourceProperty));

        public MvxFluentBindingDescription<TTarget, TSource> ByCombining(IMvxValueCombiner combiner, params Expression<Func<TSource, object>>[] properties)
        {
            var description = new MvxCombinerSourceStepDescription { Combiner = combiner };
            foreach (var property in properties)
                description.InnerSteps.Add(new MvxPathSourceStepDescription { SourcePropertyPath = MvxPropertyPath.From(property) });
            _source = description;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            _converterName = converterName;
            _converter = null;
            _converterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            _converter = converter;
            _converterName = null;
            _converterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter, new()
            => WithConversion(new TValueConverter(), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter)
            => WithConversion(new MvxCommandParameterValueConverter(), parameter);

        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback)
        {
            _fallbackValue = fallback;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            _description.Mode = mode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);
        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);
        public MvxFluentBindingDescription<TTarget, TSource> OneWayToSource() => Mode(MvxBindingMode.OneWayToSource);

        public MvxFluentBindingDescription<TTarget, TSource> FullyDescribed(string bindingDescription)
            => FullyDescribed(MvxBindingDescription.Parse(bindingDescription));

        public MvxFluentBindingDescription<TTarget, TSource> FullyDescribed(MvxBindingDescription description)
        {
            _description.TargetName = description.TargetName;
            _description.Mode = description.Mode;
            _source = description.Source;
            _converter = description.Source?.Converter;
            _converterName = null;
            _converterParameter = description.Source?.ConverterParameter;
            _fallbackValue = description.Source?.FallbackValue;
            return this;
        }

        public override void Apply()
        {
            var converter = _converter;
            if (converter == null && _converterName != null && Mvx.IoCProvider.TryResolve<IMvxValueConverterLookup>(out var lookup))
                converter = lookup.Find(_converterName);
            _source.Converter = converter;
            _source.ConverterParameter = _converterParameter;
            _source.FallbackValue = _fallbackValue;
            _description.Source = _source;
            _owner.TryBind(_target, _description);
            base.Apply();
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : MvxApplicable
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<IMvxApplicable> _applicables = new List<IMvxApplicable>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind() => Bind(_owner);

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(_owner, childTarget);
            _applicables.Add(description);
            return description;
        }

        public override void Apply()
        {
            foreach (var applicable in _applicables)
                applicable.Apply();
            base.Apply();
        }
    }
}

namespace MvvmCross.Bindings.BindingContext
{
    // The repo imports this (plural) namespace without using anything from it.
    internal static class NamespaceMarker { }
}

namespace MvvmCross.Binding.Extensions
{
    internal static class NamespaceMarker { }
}

namespace MvvmCross.Localization
{
    internal static class NamespaceMarker { }
}

namespace MvvmCross.Presenters.Attributes
{
    internal static class NamespaceMarker { }
}
