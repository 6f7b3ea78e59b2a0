// Stands in for MvvmCross (MvvmCross.Binding: descriptions, source steps, bindings, target bindings, combiners), written from the callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Bindings.SourceSteps;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Combiners;
using MvvmCross.Converters;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    /// <summary>Default target names per view type (a Button binds "Click", a TextView "Text"...).</summary>
    public interface IMvxBindingNameRegistry
    {
        void AddOrOverwrite(Type type, string name);
        bool TryDefaultBindingName(Type type, out string name);
    }

    public class MvxBindingNameRegistry : IMvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name) => _names[type] = name;

        public bool TryDefaultBindingName(Type type, out string name)
        {
            for (var current = type; current != null; current = current.BaseType)
                if (_names.TryGetValue(current, out name))
                    return true;
            foreach (var face in type.GetInterfaces())
                if (_names.TryGetValue(face, out name))
                    return true;
            name = null;
            return false;
        }
    }

    public interface IMvxBinding : IDisposable
    {
    }

    public interface IMvxUpdateableBinding : IMvxBinding
    {
        object DataContext { get; set; }
    }
}

namespace MvvmCross.Binding.Attributes
{
    /// <summary>Marks a target property that the binding clears (sets to null) when it is disposed.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}

namespace MvvmCross.Binding.Bindings
{
    public abstract class MvxSourceStepDescription
    {
        public IMvxValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object FallbackValue { get; set; }
    }

    public class MvxPathSourceStepDescription : MvxSourceStepDescription
    {
        public string SourcePropertyPath { get; set; }
    }

    public class MvxLiteralSourceStepDescription : MvxSourceStepDescription
    {
        public object Literal { get; set; }
    }

    public class MvxCombinerSourceStepDescription : MvxSourceStepDescription
    {
        public IMvxValueCombiner Combiner { get; set; }
        public List<MvxSourceStepDescription> InnerSteps { get; set; } = new List<MvxSourceStepDescription>();
    }

    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public MvxSourceStepDescription Source { get; set; }
        public MvxBindingMode Mode { get; set; }

        /// <summary>
        /// Reads the binding text form "Target Path, Converter=Name, ConverterParameter=Value,
        /// FallbackValue=Value, Mode=TwoWay".
        /// </summary>
        public static MvxBindingDescription Parse(string text)
        {
            var parts = (text ?? "").Split(',').Select(p => p.Trim()).ToList();
            var head = parts.Count > 0 ? parts[0].Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            var source = new MvxPathSourceStepDescription { SourcePropertyPath = head.Length > 1 ? head[1].Trim() : "" };
            var description = new MvxBindingDescription { TargetName = head.Length > 0 ? head[0] : null, Source = source };
            foreach (var part in parts.Skip(1))
            {
                var pair = part.Split(new[] { '=' }, 2);
                if (pair.Length != 2) continue;
                // Every value stays text with its outer quotes trimmed, and the earlier split on
                // every comma cuts a quoted value that holds a comma. MvvmCross's Swiss parser
                // keeps quoted text whole and reads numbers, true, false and null as typed values.
                var value = pair[1].Trim().Trim('\'', '"');
                switch (pair[0].Trim())
                {
                    case "Converter":
                        source.Converter = Mvx.IoCProvider.TryResolve<IMvxValueConverterLookup>(out var lookup) ? lookup.Find(value) : null;
                        break;
                    case "ConverterParameter":
                        source.ConverterParameter = value;
                        break;
                    case "FallbackValue":
                        source.FallbackValue = value;
                        break;
                    case "Mode":
                        description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value);
                        break;
                }
            }
            return description;
        }
    }

    /// <summary>
    /// One binding between a source (observed from the data context) and a target. Source changes
    /// are pushed to the target; for two-way bindings target changes are written back.
    /// </summary>
    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly IMvxSourceStep _source;
        private readonly IMvxTargetBinding _target;
        private readonly MvxBindingMode _mode;
        private bool _updating;

        public MvxFullBinding(MvxBindingDescription description, IMvxTargetBinding target)
        {
            _target = target;
            _mode = description.Mode == MvxBindingMode.Default ? target.DefaultMode : description.Mode;
            if (_mode == MvxBindingMode.Default)
                _mode = MvxBindingMode.OneWay;
            _source = MvxSourceStep.Create(description.Source, target.TargetType);
            if (_mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay)
                _source.Changed += (s, e) => UpdateTarget();
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _target.ValueChanged += OnTargetValueChanged;
                _target.SubscribeToEvents();
            }
        }

        public object DataContext
        {
            get => _source.DataContext;
            set
            {
                _source.DataContext = value;
                if (_mode != MvxBindingMode.OneWayToSource)
                    UpdateTarget();
            }
        }

        private void UpdateTarget()
        {
            if (_updating) return;
            var value = _source.GetValue();
            if (value == MvxBindingConstant.DoNothing || value == MvxBindingConstant.UnsetValue)
                return;
            _updating = true;
            try
            {
                _target.SetValue(value);
            }
            catch (Exception e)
            {
                // A value the target cannot take leaves the target as it was.
                System.Diagnostics.Debug.WriteLine("Binding update failed: " + e.Message);
            }
            finally
            {
                _updating = false;
            }
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs args)
        {
            if (_updating) return;
            _updating = true;
            try
            {
                _source.SetValue(args.Value);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Binding write-back failed: " + e.Message);
            }
            finally
            {
                _updating = false;
            }
        }

        public void Dispose()
        {
            _target.ValueChanged -= OnTargetValueChanged;
            _source.Dispose();
            _target.Dispose();
        }
    }
}

namespace MvvmCross.Binding.Bindings.SourceSteps
{
    public interface IMvxSourceStep : IDisposable
    {
        object DataContext { get; set; }
        object GetValue();
        void SetValue(object value);
        event EventHandler Changed;
    }

    public abstract class MvxSourceStep : IMvxSourceStep
    {
        private object _dataContext;

        protected MvxSourceStep(MvvmCross.Binding.Bindings.MvxSourceStepDescription description, Type targetType)
        {
            Description = description;
            TargetType = targetType ?? typeof(object);
        }

        protected MvvmCross.Binding.Bindings.MvxSourceStepDescription Description { get; }
        public Type TargetType { get; }

        public event EventHandler Changed;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                OnDataContextChanged();
            }
        }

        protected virtual void OnDataContextChanged() { }

        protected void FireChanged() => Changed?.Invoke(this, EventArgs.Empty);

        protected abstract object GetSourceValue();
        protected virtual void SetSourceValue(object value) { }

        /// <summary>The source value through the converter; unset values give the fallback if any.</summary>
        public object GetValue()
        {
            var value = GetSourceValue();
            if (value != MvxBindingConstant.UnsetValue && Description.Converter != null)
                value = Description.Converter.Convert(value, TargetType, Description.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == MvxBindingConstant.UnsetValue && Description.FallbackValue != null)
                value = Description.FallbackValue;
            return value;
        }

        public void SetValue(object value)
        {
            if (Description.Converter != null)
                value = Description.Converter.ConvertBack(value, typeof(object), Description.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == MvxBindingConstant.UnsetValue || value == MvxBindingConstant.DoNothing)
                return;
            SetSourceValue(value);
        }

        public virtual void Dispose() { }

        public static IMvxSourceStep Create(MvvmCross.Binding.Bindings.MvxSourceStepDescription description, Type targetType)
        {
            switch (description)
            {
                case MvvmCross.Binding.Bindings.MvxCombinerSourceStepDescription combiner:
                    return new MvxCombinerSourceStep(combiner, targetType);
                case MvvmCross.Binding.Bindings.MvxLiteralSourceStepDescription literal:
                    return new MvxLiteralSourceStep(literal, targetType);
                case MvvmCross.Binding.Bindings.MvxPathSourceStepDescription path:
                    return new MvxPathSourceStep(path, targetType);
                default:
                    throw new ArgumentException("Unknown source description");
            }
        }
    }

    public class MvxLiteralSourceStep : MvxSourceStep
    {
        public MvxLiteralSourceStep(MvvmCross.Binding.Bindings.MvxLiteralSourceStepDescription description, Type targetType) : base(description, targetType) { }

        protected override object GetSourceValue() => ((MvvmCross.Binding.Bindings.MvxLiteralSourceStepDescription)Description).Literal;
    }

    /// <summary>
    /// Follows a dotted property path from the data context, listening to PropertyChanged on every
    /// object along the way; a missing property or a null on the way gives UnsetValue.
    /// </summary>
    public class MvxPathSourceStep : MvxSourceStep
    {
        private readonly string[] _segments;
        private readonly List<(INotifyPropertyChanged holder, PropertyChangedEventHandler handler)> _listeners =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

        public MvxPathSourceStep(MvvmCross.Binding.Bindings.MvxPathSourceStepDescription description, Type targetType) : base(description, targetType)
        {
            var path = description.SourcePropertyPath ?? "";
            // The path is split only on dots, so an indexer segment such as Items[2] names no
            // property and reads as UnsetValue. MvvmCross's path parser resolves indexers in
            // source paths.
            _segments = path == "" || path == "." ? new string[0] : path.Split('.');
        }

        protected override void OnDataContextChanged() => Listen();

        private void Listen()
        {
            Unlisten();
            var current = DataContext;
            for (var i = 0; i < _segments.Length && current != null; i++)
            {
                var segment = _segments[i];
                if (current is INotifyPropertyChanged notifier)
                {
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == segment)
                        {
                            Listen();
                            FireChanged();
                        }
                    };
                    notifier.PropertyChanged += handler;
                    _listeners.Add((notifier, handler));
                }
                if (i == _segments.Length - 1)
                    break;
                current = Read(current, segment, out var found);
                if (!found)
                    break;
            }
        }

        private void Unlisten()
        {
            foreach (var (holder, handler) in _listeners)
                holder.PropertyChanged -= handler;
            _listeners.Clear();
        }

        private static object Read(object holder, string name, out bool found)
        {
            var property = MvxMembers.Property(holder.GetType(), name);
            found = property != null && property.CanRead;
            if (!found)
                return null;
            try
            {
                return property.GetValue(holder);
            }
            catch (TargetInvocationException)
            {
                // A getter that throws reads as a missing value.
                found = false;
                return null;
            }
        }

        protected override object GetSourceValue()
        {
            var current = DataContext;
            if (current == null)
                return MvxBindingConstant.UnsetValue;
            foreach (var segment in _segments)
            {
                if (current == null)
                    return MvxBindingConstant.UnsetValue;
                current = Read(current, segment, out var found);
                if (!found)
                    return MvxBindingConstant.UnsetValue;
            }
            return current;
        }

        protected override void SetSourceValue(object value)
        {
            if (_segments.Length == 0)
                return;
            var holder = DataContext;
            for (var i = 0; i < _segments.Length - 1 && holder != null; i++)
                holder = Read(holder, _segments[i], out _);
            var property = holder == null ? null : MvxMembers.Property(holder.GetType(), _segments[_segments.Length - 1]);
            if (property == null || !property.CanWrite)
                return;
            property.SetValue(holder, MvxTargetBinding.MakeSafeValue(property.PropertyType, value));
        }

        public override void Dispose() => Unlisten();
    }

    /// <summary>Feeds several inner steps to a combiner, which makes the one value.</summary>
    public class MvxCombinerSourceStep : MvxSourceStep
    {
        private readonly List<IMvxSourceStep> _inner;
        private readonly IMvxValueCombiner _combiner;

        public MvxCombinerSourceStep(MvvmCross.Binding.Bindings.MvxCombinerSourceStepDescription description, Type targetType) : base(description, targetType)
        {
            _combiner = description.Combiner;
            _inner = description.InnerSteps.Select(d => MvxSourceStep.Create(d, typeof(object))).ToList();
            foreach (var step in _inner)
                step.Changed += (s, e) => FireChanged();
        }

        protected override void OnDataContextChanged()
        {
            foreach (var step in _inner)
                step.DataContext = DataContext;
        }

        protected override object GetSourceValue()
            => _combiner.TryGetValue(_inner, out var value) ? value : MvxBindingConstant.UnsetValue;

        public override void Dispose()
        {
            foreach (var step in _inner)
                step.Dispose();
        }
    }
}

namespace MvvmCross.Binding.Combiners
{
    public interface IMvxValueCombiner
    {
        bool TryGetValue(IEnumerable<IMvxSourceStep> steps, out object value);
    }

    public abstract class MvxValueCombiner : IMvxValueCombiner
    {
        public virtual bool TryGetValue(IEnumerable<IMvxSourceStep> steps, out object value)
        {
            value = MvxBindingConstant.UnsetValue;
            return false;
        }
    }

    /// <summary>Adds the values: numbers are summed, anything else is joined as text.</summary>
    public class MvxAddValueCombiner : MvxValueCombiner
    {
        public override bool TryGetValue(IEnumerable<IMvxSourceStep> steps, out object value)
        {
            var values = steps.Select(s => s.GetValue()).ToList();
            if (values.Any(v => v == MvxBindingConstant.UnsetValue))
            {
                value = MvxBindingConstant.UnsetValue;
                return false;
            }
            if (values.All(v => v is int || v is long || v is short || v is byte))
                value = values.Sum(v => System.Convert.ToInt64(v));
            else if (values.All(v => v is IConvertible && !(v is string) && !(v is bool) && !(v is char) && !(v is DateTime)))
                value = values.Sum(v => System.Convert.ToDouble(v, CultureInfo.InvariantCulture));
            else
                value = string.Concat(values.Select(v => v?.ToString()));
            return true;
        }
    }

    public interface IMvxValueCombinerRegistry
    {
        void AddOrOverwrite(string name, IMvxValueCombiner combiner);
        IMvxValueCombiner Find(string name);
    }

    /// <summary>Combiners by name (class name minus "Mvx" and "ValueCombiner").</summary>
    public class MvxValueCombinerRegistry : IMvxValueCombinerRegistry
    {
        private readonly Dictionary<string, IMvxValueCombiner> _combiners = new Dictionary<string, IMvxValueCombiner>();

        public MvxValueCombinerRegistry()
        {
            // Only Add is built in here. MvvmCross's binding builder also registers combiners such
            // as Format, If, Not and Multiply.
            AddOrOverwrite("Add", new MvxAddValueCombiner());
        }

        public void AddOrOverwrite(string name, IMvxValueCombiner combiner) => _combiners[name] = combiner;

        public IMvxValueCombiner Find(string name) => name != null && _combiners.TryGetValue(name, out var c) ? c : null;

        public void Fill(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.Distinct().SelectMany(MvxValueConverterRegistry.LoadableTypes))
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(IMvxValueCombiner).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                var name = type.Name;
                if (name.StartsWith("Mvx", StringComparison.Ordinal)) name = name.Substring(3);
                foreach (var suffix in new[] { "ValueCombiner", "Combiner" })
                    if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                    {
                        name = name.Substring(0, name.Length - suffix.Length);
                        break;
                    }
                AddOrOverwrite(name, (IMvxValueCombiner)Activator.CreateInstance(type));
            }
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        private readonly WeakReference<object> _target;

        protected MvxTargetBinding(object target)
        {
            _target = new WeakReference<object>(target);
        }

        protected object Target => _target.TryGetTarget(out var target) ? target : null;

        public abstract Type TargetType { get; }
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public abstract void SetValue(object value);
        public virtual void SubscribeToEvents() { }

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected virtual void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing) { }

        /// <summary>Changes a value to the given type where it can (null gives the type's default).</summary>
        public static object MakeSafeValue(Type type, object value)
        {
            if (type == null || type == typeof(object))
                return value;
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string))
                return value.ToString();
            try
            {
                if (target.IsEnum)
                    return value is string text ? Enum.Parse(target, text) : Enum.ToObject(target, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                    return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
            }
            return value;
        }
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) : base(target) { }

        protected new TTarget Target => (TTarget)base.Target;
        public override Type TargetType => typeof(TValue);

        public override void SetValue(object value)
        {
            var target = Target;
            if (target != null)
                SetValue((TValue)MakeSafeValue(typeof(TValue), value));
        }

        protected abstract void SetValue(TValue value);
    }

    /// <summary>A target binding that makes the value safe for its type and sets it on the live target.</summary>
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        protected MvxConvertingTargetBinding(object target) : base(target) { }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
                return;
            SetValueImpl(target, MakeSafeValue(TargetType, value));
        }

        protected abstract void SetValueImpl(object target, object value);
    }

    /// <summary>
    /// Sets a public property of the target by reflection; when a change event is named, target
    /// changes are reported back for two-way bindings.
    /// </summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly PropertyInfo _property;
        private readonly EventInfo _changeEvent;
        private readonly MvxBindingMode _defaultMode;
        private Delegate _handler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property, string changeEventName = null, MvxBindingMode defaultMode = MvxBindingMode.OneWay)
            : base(target)
        {
            _property = property;
            _defaultMode = defaultMode;
            if (changeEventName != null)
                _changeEvent = MvxMembers.Event(target.GetType(), changeEventName);
        }

        public override Type TargetType => _property.PropertyType;
        public override MvxBindingMode DefaultMode => _defaultMode;

        protected override void SetValueImpl(object target, object value)
        {
            if (!Equals(_property.GetValue(target), value))
                _property.SetValue(target, value);
        }

        public override void SubscribeToEvents()
        {
            var target = Target;
            if (_changeEvent == null || target == null || _handler != null)
                return;
            _handler = MvxEventHandlers.Create(_changeEvent.EventHandlerType, () =>
            {
                var live = Target;
                if (live != null)
                    FireValueChanged(_property.GetValue(live));
            });
            _changeEvent.AddEventHandler(target, _handler);
        }

        /// <summary>
        /// Nothing here reads MvxSetToNullAfterBinding. MvvmCross's property target binding sets a
        /// property that carries that attribute to null when it is disposed.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (isDisposing && _handler != null && target != null)
                _changeEvent.RemoveEventHandler(target, _handler);
            _handler = null;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>Runs the bound command (when it can execute) each time the named event of the target fires.</summary>
    public class MvxEventNameTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventNameTargetBinding(object target, EventInfo targetEvent) : base(target)
        {
            _event = targetEvent;
            _handler = MvxEventHandlers.Create(targetEvent.EventHandlerType, Raise);
            _event.AddEventHandler(target, _handler);
        }

        public override Type TargetType => typeof(ICommand);

        public override void SetValue(object value) => _command = value as ICommand;

        private void Raise()
        {
            var command = _command;
            // The command always runs with a null parameter. MvvmCross's MvxEventNameTargetBinding
            // by default passes the event args as the command parameter.
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (isDisposing && target != null)
                _event.RemoveEventHandler(target, _handler);
            base.Dispose(isDisposing);
        }
    }

    /// <summary>
    /// Finds a public instance member by name, the most derived first, so that a member hidden
    /// with "new" in a derived class does not make the lookup ambiguous.
    /// </summary>
    public static class MvxMembers
    {
        private const BindingFlags Declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        public static PropertyInfo Property(Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperties(Declared).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (property != null)
                    return property;
            }
            return type.IsInterface
                ? type.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null)
                : null;
        }

        public static EventInfo Event(Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var found = current.GetEvent(name, Declared);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    internal static class MvxEventHandlers
    {
        /// <summary>Makes a delegate of any (object sender, TArgs e) event type that calls the action.</summary>
        public static Delegate Create(Type handlerType, Action action)
        {
            var invoke = handlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters()
                .Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType, p.Name))
                .ToArray();
            var body = System.Linq.Expressions.Expression.Invoke(System.Linq.Expressions.Expression.Constant(action));
            return System.Linq.Expressions.Expression.Lambda(handlerType, body, parameters).Compile();
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }
        public string Name { get; }
    }

    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxPluginTargetBindingFactory : IMvxTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string _targetName;
        private readonly Func<TTarget, IMvxTargetBinding> _creator;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> creator)
        {
            _targetName = targetName;
            _creator = creator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName)
            => target is TTarget typed ? _creator(typed) : null;
    }

    /// <summary>
    /// Makes target bindings: a registered factory for the target's type (most derived first) and
    /// name, else a property of that name, else an event of that name that runs a command.
    /// A name that none of these gives yields no binding.
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> _factories =
            new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            foreach (var pair in factory.SupportedTypes)
                _factories[(pair.Type, pair.Name)] = factory;
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
            => TryCreateBinding(target, targetName, out var binding) ? binding : null;

        public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null || string.IsNullOrEmpty(targetName))
                return false;
            var type = target.GetType();
            for (var current = type; current != null; current = current.BaseType)
                if (_factories.TryGetValue((current, targetName), out var factory))
                    return (binding = factory.CreateBinding(target, targetName)) != null;
            foreach (var face in type.GetInterfaces())
                if (_factories.TryGetValue((face, targetName), out var factory))
                    return (binding = factory.CreateBinding(target, targetName)) != null;
            var property = MvxMembers.Property(type, targetName);
            if (property != null && property.CanWrite && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
            {
                binding = new MvxPropertyInfoTargetBinding(target, property);
                return true;
            }
            var targetEvent = MvxMembers.Event(type, targetName);
            if (targetEvent != null)
            {
                binding = new MvxEventNameTargetBinding(target, targetEvent);
                return true;
            }
            return false;
        }
    }
}
