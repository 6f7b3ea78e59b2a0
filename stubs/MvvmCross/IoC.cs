// Stands in for MvvmCross (IoC container and the static Mvx entry point), written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        private static IMvxIoCProvider _ioCProvider;

        public static IMvxIoCProvider IoCProvider
        {
            // Creates a provider on first access, so resolution works with no setup. In MvvmCross
            // the provider exists only once the framework's IoC initialisation has run.
            get { return _ioCProvider ?? (_ioCProvider = new MvxIoCProvider()); }
            set { _ioCProvider = value; }
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
            => IoCProvider.LazyConstructAndRegisterSingleton<TInterface, TType>();

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => IoCProvider.RegisterSingleton(instance);

        public static void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => IoCProvider.RegisterType<TFrom, TTo>();

        public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();

        public static bool CanResolve<T>() where T : class => IoCProvider.CanResolve(typeof(T));

        public static T IoCConstruct<T>() where T : class => (T)IoCProvider.IoCConstruct(typeof(T));
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve(Type type);
        bool CanResolve<T>() where T : class;
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool TryResolve<T>(out T resolved) where T : class;
        bool TryResolve(Type type, out object resolved);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType(Type from, Type to);
        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void RegisterSingleton(Type type, object instance);
        void RegisterSingleton(Type type, Func<object> constructor);
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
        void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    /// <summary>
    /// A container keyed by type. Each registration is a resolver; a later registration of the same
    /// key replaces the earlier one. Types are built through their public constructors, whose
    /// parameters are resolved from the container.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        public bool CanResolve(Type type)
        {
            lock (_lock) return _resolvers.ContainsKey(type);
        }

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (TryResolve(type, out var resolved))
                return resolved;
            throw new MvxIoCResolveException("Failed to resolve type " + type.FullName);
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var ok = TryResolve(typeof(T), out var obj);
            resolved = obj as T;
            return ok;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (_lock) _resolvers.TryGetValue(type, out resolver);
            if (resolver == null)
            {
                resolved = null;
                return false;
            }
            resolved = resolver();
            return true;
        }

        private void Register(Type key, Func<object> resolver)
        {
            lock (_lock) _resolvers[key] = resolver;
        }

        private Func<object> Lazy(Func<object> constructor)
        {
            var gate = new object();
            object instance = null;
            var built = false;
            return () =>
            {
                if (built) return instance;
                lock (gate)
                {
                    if (!built)
                    {
                        instance = constructor();
                        built = true;
                    }
                }
                return instance;
            };
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => RegisterType(typeof(TFrom), typeof(TTo));

        public void RegisterType(Type from, Type to) => Register(from, () => IoCConstruct(to));

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => Register(typeof(TInterface), () => constructor());

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => Register(typeof(TInterface), () => instance);

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => Register(typeof(TInterface), Lazy(() => constructor()));

        public void RegisterSingleton(Type type, object instance) => Register(type, () => instance);

        public void RegisterSingleton(Type type, Func<object> constructor) => Register(type, Lazy(constructor));

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Register(typeof(TInterface), Lazy(() => IoCConstruct(typeof(TType))));

        public void LazyConstructAndRegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
            => Register(typeof(TInterface), Lazy(() => constructor()));

        public void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            var instance = IoCConstruct(typeof(TType));
            Register(typeof(TInterface), () => instance);
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Uses the public constructor with the fewest parameters; each parameter is resolved from
        /// the container, or takes its default value when it is optional and cannot be resolved.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderBy(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new MvxIoCResolveException("No public constructor on " + type.FullName);
            // Types being built are not tracked, so a cycle of constructor dependencies recurses
            // here until the stack overflows; MvvmCross detects such cycles and fails the
            // resolution instead.
            var arguments = constructor.GetParameters().Select(p =>
            {
                if (TryResolve(p.ParameterType, out var value))
                    return value;
                if (p.IsOptional)
                    return p.DefaultValue;
                throw new MvxIoCResolveException("Failed to resolve parameter " + p.Name + " of " + type.FullName + ": " + p.ParameterType.FullName);
            }).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }
}
