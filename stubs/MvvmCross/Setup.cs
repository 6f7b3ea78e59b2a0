// Stands in for MvvmCross (MvvmCross.Core: the platform-neutral setup sequence), written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Combiners;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    /// <summary>
    /// Brings the framework up in order: container and framework services, first chance, plugins,
    /// the app, navigation, App.Initialize, views container and lookup, binding registries,
    /// last chance. A platform derives from it and supplies the presenter.
    /// </summary>
    public abstract class MvxSetup
    {
        private int _initialized;

        private IMvxApplication App { get; set; }

        public void Initialize()
        {
            if (Interlocked.Exchange(ref _initialized, 1) == 1)
                return;
            InitializePrimary();
            InitializeSecondary();
        }

        public virtual void InitializePrimary()
        {
            var ioc = new MvxIoCProvider();
            Mvx.IoCProvider = ioc;
            ioc.RegisterSingleton<IMvxIoCProvider>(ioc);
            var logProvider = CreateLogProvider();
            ioc.RegisterSingleton<IMvxLogProvider>(logProvider);
            ioc.RegisterSingleton<IMvxLog>(logProvider.GetLogFor("Mvx"));
            var dispatcher = CreateViewDispatcher();
            ioc.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter);
        }

        public virtual void InitializeSecondary()
        {
            var ioc = Mvx.IoCProvider;
            InitializeBindingRegistries(ioc);
            InitializeFirstChance();
            var pluginManager = new MvxPluginManager();
            ioc.RegisterSingleton<IMvxPluginManager>(pluginManager);
            LoadPlugins(pluginManager);
            App = CreateApp();
            ioc.RegisterSingleton(App);
            InitializeNavigationService(ioc);
            App.Initialize();
            var views = CreateViewsContainer();
            ioc.RegisterSingleton(views);
            views.AddAll(InitializeLookupDictionary());
            FillValueConverters(ioc.Resolve<IMvxValueConverterRegistry>());
            FillValueCombiners(ioc.Resolve<IMvxValueCombinerRegistry>());
            FillTargetFactories(ioc.Resolve<IMvxTargetBindingFactoryRegistry>());
            FillBindingNames(ioc.Resolve<IMvxBindingNameRegistry>());
            InitializeLastChance();
        }

        protected virtual IMvxLogProvider CreateLogProvider() => new MvxConsoleLogProvider();

        /// <summary>Runs main-thread work on the context current at setup (inline when there is none).</summary>
        protected virtual IMvxViewDispatcher CreateViewDispatcher()
            => new MvxViewDispatcher(() => Mvx.IoCProvider.Resolve<IMvxViewPresenter>(), SynchronizationContext.Current);

        protected abstract IMvxViewPresenter CreateViewPresenter();

        protected abstract IMvxApplication CreateApp();

        protected virtual void InitializeBindingRegistries(IMvxIoCProvider ioc)
        {
            var converters = new MvxValueConverterRegistry();
            ioc.RegisterSingleton<IMvxValueConverterLookup>(converters);
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            ioc.RegisterSingleton<IMvxValueCombinerRegistry>(new MvxValueCombinerRegistry());
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(new MvxTargetBindingFactoryRegistry());
            ioc.RegisterSingleton<IMvxBindingNameRegistry>(new MvxBindingNameRegistry());
            ioc.RegisterType<IMvxBindingContext, MvxBindingContext>();
        }

        protected virtual void InitializeFirstChance() { }

        /// <summary>
        /// This stub loads nothing here, so a plugin such as the messenger is present only if a
        /// derived setup loads it. MvvmCross loads the plugins it finds by their plugin attribute
        /// in the plugin assemblies.
        /// </summary>
        public virtual void LoadPlugins(IMvxPluginManager pluginManager) { }

        protected virtual void InitializeNavigationService(IMvxIoCProvider ioc)
        {
            ioc.LazyConstructAndRegisterSingleton<IMvxNavigationCache, MvxNavigationCache>();
            ioc.LazyConstructAndRegisterSingleton<IMvxViewModelLoader, MvxViewModelLoader>();
            ioc.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
        }

        protected virtual IMvxViewsContainer CreateViewsContainer() => new MvxViewsContainer();

        /// <summary>
        /// This stub gives an empty map, so a view is paired with its view model only if a derived
        /// setup supplies the pair. MvvmCross builds this map by scanning the view assemblies.
        /// </summary>
        protected virtual IDictionary<Type, Type> InitializeLookupDictionary() => new Dictionary<Type, Type>();

        /// <summary>The assemblies holding the view models (the app's) and the views (the setup's).</summary>
        protected virtual IEnumerable<Assembly> GetViewModelAssemblies() => new[] { App.GetType().Assembly };

        protected virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.AddOrOverwrite("CommandParameter", new MvxCommandParameterValueConverter());
            (registry as MvxValueConverterRegistry)?.Fill(GetViewModelAssemblies().Concat(GetViewAssemblies()));
        }

        protected virtual void FillValueCombiners(IMvxValueCombinerRegistry registry)
            => (registry as MvxValueCombinerRegistry)?.Fill(GetViewModelAssemblies().Concat(GetViewAssemblies()));

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }

        protected virtual void FillBindingNames(IMvxBindingNameRegistry registry) { }

        protected virtual void InitializeLastChance() { }
    }
}
