// Stands in for MvvmCross (value converters, converter registry, Color and Visibility plugin cores), written from the callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.Converters
{
    public static class MvxBindingConstant
    {
        /// <summary>A value that is not there (missing source, or nothing to convert).</summary>
        public static readonly object UnsetValue = new object();
        /// <summary>A converter result that asks the binding not to update its target.</summary>
        public static readonly object DoNothing = new object();
    }

    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxBindingConstant.UnsetValue;

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxBindingConstant.UnsetValue;

        /// <summary>
        /// Converts through Convert.ChangeType and enum parsing, so an int handed to a converter
        /// typed for long is widened here; MvvmCross casts the object directly, which fails for
        /// such a value.
        /// </summary>
        internal static T As<T>(object value)
        {
            if (value is T typed)
                return typed;
            if (value == null || value == MvxBindingConstant.UnsetValue)
                return default;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
                return (T)Enum.ToObject(target, value is string text ? Enum.Parse(target, text) : value);
            return (T)System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        /// <summary>
        /// A failure in As or in the typed Convert propagates to the caller here and in
        /// ConvertBack, whereas MvvmCross's generic converter catches the exception and returns
        /// UnsetValue.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(MvxValueConverter.As<TFrom>(value), targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => ConvertBack(MvxValueConverter.As<TTo>(value), targetType, parameter, culture);

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }

    public abstract class MvxValueConverter<TFrom> : MvxValueConverter<TFrom, object>
    {
    }

    public interface IMvxValueConverterLookup
    {
        IMvxValueConverter Find(string converterName);
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    /// <summary>
    /// Converters by name. Filled from assemblies, each converter is named after its class minus a
    /// leading "Mvx" and a trailing "ValueConverter" or "Converter".
    /// </summary>
    public class MvxValueConverterRegistry : IMvxValueConverterLookup, IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (_converters) _converters[name] = converter;
        }

        public IMvxValueConverter Find(string converterName)
        {
            if (string.IsNullOrEmpty(converterName))
                return null;
            lock (_converters) return _converters.TryGetValue(converterName, out var converter) ? converter : null;
        }

        public static string NameFor(Type converterType)
        {
            var name = converterType.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0) name = name.Substring(0, tick);
            if (name.StartsWith("Mvx", StringComparison.Ordinal)) name = name.Substring(3);
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
                if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                    return name.Substring(0, name.Length - suffix.Length);
            return name;
        }

        public void Fill(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.Distinct().SelectMany(LoadableTypes))
            {
                if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(IMvxValueConverter).IsAssignableFrom(type))
                    continue;
                var constructor = type.GetConstructor(Type.EmptyTypes);
                if (constructor == null)
                    continue;
                AddOrOverwrite(NameFor(type), (IMvxValueConverter)constructor.Invoke(null));
            }
        }

        internal static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}

namespace MvvmCross.Plugin.Color
{
    /// <summary>Converts to a shared colour, then hands back the platform colour.</summary>
    public abstract class MvxColorValueConverter : IMvxValueConverter
    {
        protected abstract System.Drawing.Color Convert(object value, object parameter, CultureInfo culture);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxColorPlugin.ToNative(Convert(value, parameter, culture));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }

    public abstract class MvxColorValueConverter<T> : MvxColorValueConverter
    {
        protected override System.Drawing.Color Convert(object value, object parameter, CultureInfo culture)
            => Convert(MvxValueConverter.As<T>(value), parameter, culture);

        protected abstract System.Drawing.Color Convert(T value, object parameter, CultureInfo culture);
    }

    public class MvxNativeColorValueConverter : MvxColorValueConverter<System.Drawing.Color>
    {
        protected override System.Drawing.Color Convert(System.Drawing.Color value, object parameter, CultureInfo culture) => value;
    }

    /// <summary>
    /// The platform-neutral half of the Color plugin: a platform's plugin class derives from it and
    /// supplies the native colour maker; Load registers it and the "NativeColor" converter.
    /// </summary>
    public abstract class MvxColorPlugin : IMvxPlugin
    {
        protected abstract IMvxNativeColor CreateNativeColor();

        public virtual void Load()
        {
            Mvx.IoCProvider.RegisterSingleton(CreateNativeColor());
            if (Mvx.IoCProvider.TryResolve<IMvxValueConverterRegistry>(out var registry))
                registry.AddOrOverwrite("NativeColor", new MvxNativeColorValueConverter());
        }

        internal static object ToNative(System.Drawing.Color color)
            => Mvx.IoCProvider.TryResolve<IMvxNativeColor>(out var native) ? native.ToNative(color) : color;
    }
}

namespace MvvmCross.Plugin.Visibility
{
    /// <summary>
    /// Maps a value to visible (true, non-zero, non-empty, any other object) or collapsed (false,
    /// zero, empty, null), then hands back the platform visibility.
    /// </summary>
    public class MvxVisibilityValueConverter : IMvxValueConverter
    {
        protected virtual MvxVisibility Convert(object value, object parameter, CultureInfo culture)
            => IsTrue(value) ? MvxVisibility.Visible : MvxVisibility.Collapsed;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Convert(value, parameter, culture);
            return Mvx.IoCProvider.TryResolve<IMvxNativeVisibility>(out var native) ? native.ToNative(visibility) : visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();

        protected static bool IsTrue(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return s.Length > 0;
                case System.Collections.ICollection c: return c.Count > 0;
                case Enum _: return true;
                case IConvertible convertible:
                    try { return convertible.ToDouble(CultureInfo.InvariantCulture) != 0; }
                    catch (Exception) { return true; }
                default: return true;
            }
        }
    }

    public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        protected override MvxVisibility Convert(object value, object parameter, CultureInfo culture)
            => base.Convert(value, parameter, culture) == MvxVisibility.Visible ? MvxVisibility.Collapsed : MvxVisibility.Visible;
    }

    /// <summary>
    /// The platform-neutral half of the Visibility plugin: Load registers the platform's visibility
    /// maker and the "Visibility" and "InvertedVisibility" converters.
    /// </summary>
    public abstract class MvxVisibilityPlugin : IMvxPlugin
    {
        protected abstract IMvxNativeVisibility CreateNativeVisibility();

        public virtual void Load()
        {
            Mvx.IoCProvider.RegisterSingleton(CreateNativeVisibility());
            if (Mvx.IoCProvider.TryResolve<IMvxValueConverterRegistry>(out var registry))
            {
                registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
                registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
            }
        }
    }
}
