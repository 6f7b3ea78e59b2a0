/*
 * Bootstraps the MvvmCross app on Android by loading plugins, binding platform services in the IoC
 * container, mapping view models to activities and adding custom binding targets. Every service is
 * registered as a lazy singleton, so nothing is built until first resolved, but the phase order
 * still matters: InitializeFirstChance sets the device type and binds core platform services
 * before InitializeLastChance binds the rest. The SQLite platform binding depends on IAppValues
 * being registered, and both are registered together in the first-chance phase.
 */
using Android.Content;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.Database.Native_App;
using DalveVel.Core.ViewModels.Home;
using AltaTra.Connect.Core.Helpers;
using DalveVel.Android.Helpers;
using DalveVel.Android.Mvvm;
using DalveVel.Android.Platform_Specific;
using DalveVel.Android.Platform_Specific.Environments;
using DalveVel.Android.PlatformSpecific;
using DalveVel.Android.Views;
using DalveVel.Android.Views.Common;
using DalveVel.Android.Views.Home;
using DalveVel.Android.Views.Profile;
using DalveVel.Android.Views.Reader;
using DalveVel.Android.Views.Welcome;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Plugin;
using MvvmCross.Plugins.BLE.Droid;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using SQLite.Net.Interop;
using SQLite.Net.Platform.SQLCipher.XamarinAndroid;
using System;
using System.Collections.Generic;
using System.IO;

namespace DalveVel.Android
{
    public class Setup : MvxAndroidSetup
    {
        private const bool AlwaysUseDev = false;
        private readonly string _dbpasswordKeyStoreId = "dbpassword";

        /// <summary>
        /// The context-taking constructor hands the application context to PlatformInitialize
        /// immediately.
        /// </summary>
        public Setup(Context applicationContext)
        {
            PlatformInitialize(applicationContext);
        }

        /// <summary>
        /// Performs no platform initialization; only the other overload calls PlatformInitialize.
        /// </summary>
        public Setup() { }

        public override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            // Base plugins load first; EnsurePluginLoaded skips any plugin already loaded, so
            // overlap with the base set causes no double load.
            base.LoadPlugins(pluginManager);

            pluginManager.EnsurePluginLoaded<MvvmCross.Plugins.BLE.Droid.Plugin>();
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.Color.Platforms.Android.Plugin>();
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.File.Platforms.Android.Plugin>();
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.Messenger.Plugin>();
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.ResourceLoader.Platforms.Android.Plugin>();
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.Visibility.Platforms.Android.Plugin>();
            pluginManager.EnsurePluginLoaded<MvvmCross.Plugin.WebBrowser.Platforms.Android.Plugin>();
        }

        /// <summary>
        /// The App created here reads App.DeviceType, which InitializeFirstChance sets.
        /// </summary>
        protected override IMvxApplication CreateApp() => new App();

        /// <summary>
        /// Binds the core navigation strategy types to their Android subclasses, each built once on
        /// first resolve.
        /// </summary>
        private void RegisterAndroidNavigationStrategies()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<NavigateFromAddDataStrategy, AndroidNavigateFromAddDataStrategy>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<NavigateFromLastPeriodStrategy, AndroidNavigateFromLastPeriodStrategy>();
        }

        protected override void InitializeFirstChance()
        {
            // Set before any registration, so every service resolved later sees the Analyser
            // device type.
            App.DeviceType = DeviceEnum.Analyser;

            // These two strategies are in the container before base.InitializeFirstChance runs;
            // the remaining bindings are added after it.
            RegisterAndroidNavigationStrategies();
            base.InitializeFirstChance();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<RootViewModel, AndroidRootViewModel>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFileService, AndroidFileService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IWebLauncher, AndroidWebLauncher>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INativeDatabaseService, AndroidNativeDatabaseService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISecureDataService, AndroidKeyChainService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAnalyticsService, AndroidAnalyticsService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRootDetectionService, AndroidRootDetectionService>();
            // IEnvironment always resolves to the production environment here; nothing in this
            // method selects another.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEnvironment, AndroidProductionEnvironment>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAppValues, AndroidAppValues>();
            // The factory runs on first resolve of ISQLitePlatform, resolving IAppValues at that
            // point and passing its DbKey to the platform, so IAppValues must stay registered
            // before any database access.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISQLitePlatform>(() => new SQLitePlatformAndroid(Mvx.IoCProvider.Resolve<IAppValues>().DbKey));
        }


        protected override void InitializeLastChance()
        {
            // Base last-chance setup runs before these bindings, so these registrations override
            // any base binding for the same interface.
            base.InitializeLastChance();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAlertService, AndroidAlertService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILocalNotificationService, AndroidLocalNotificationService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPermissions, AndroidPermissonService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBackgroundingService, AndroidBackgroundingService>();
            // The hashing base types are satisfied by shared cryptography implementations rather
            // than Android-specific ones.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<BaseHashCryptographyService, DalveVel.Shared.Cryptography.HashCryptographyService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<BaseKeyedHashCryptographyService, DalveVel.Shared.Cryptography.KeyedHashCryptographyService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILoginAssistant, LoginAssistant>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ITestRecordDecoder, TestRecordDecoder>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxSupport, MvxSupport>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBluetoothDataProcessor, BlueToothDataProcessor>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IBluetoothConnectionManager, BluetoothConnectionManager>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILauncher, AndroidLauncher>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ICoreCryptographyService, AndroidCoreCryptographyService>();
        }

        /// <summary>
        /// Several view models share one activity: six use WebContentView and two use
        /// ActivateAccountView, so those views must cope with each of their view model types.
        /// </summary>
        protected override IDictionary<Type, Type> InitializeLookupDictionary()
        {
            // A duplicate view-model key in this initializer throws ArgumentException when the
            // dictionary is built, so each view model can appear once.
            var dictionary = new Dictionary<Type, Type>
            {
                { typeof(RootViewModel), typeof(RootView) },

                { typeof(DalveVel.Core.ViewModels.HowToUseViewModel), typeof(HowToUseView) },

                { typeof(DalveVel.Core.ViewModels.PrivacyPolicyViewModel), typeof(WebContentView) },
                { typeof(DalveVel.Core.ViewModels.TermsAndConditionsViewModel), typeof(WebContentView) },
                { typeof(DalveVel.Core.ViewModels.Menu.AboutAppViewModel), typeof(WebContentView) },
                { typeof(DalveVel.Core.ViewModels.Menu.AboutConnectingViewModel), typeof(WebContentView) },
                { typeof(DalveVel.Core.ViewModels.Menu.OtherQandAViewModel), typeof(WebContentView) },
                { typeof(DalveVel.Core.ViewModels.Menu.InstructionsLeafletViewModel), typeof(WebContentView) },

                { typeof(DalveVel.Core.ViewModels.Menu.MenuLastPeriodViewModel), typeof(LastPeriodView) },
                { typeof(DalveVel.Core.ViewModels.Menu.MenuSetupHolderViewModel), typeof(SetupReaderView) },
                { typeof(DalveVel.Core.ViewModels.Menu.MenuProfileCycleLengthViewModel), typeof(CycleLengthView) },
                { typeof(DalveVel.Core.ViewModels.Menu.MenuAddDataViewModel), typeof(AddDataView) },

                { typeof(DalveVel.Core.ViewModels.ActivateNewAccountViewModel), typeof(ActivateAccountView) },
                { typeof(DalveVel.Core.ViewModels.Menu.MenuConfirmNewEmailViewModel), typeof(ActivateAccountView) },
            };

            // The explicit map is added to the views container before the base lookup is built and
            // returned.
            Mvx.IoCProvider.Resolve<IMvxViewsContainer>().AddAll(dictionary);
            return base.InitializeLookupDictionary();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Default target factories register first; the custom ones below add named targets on
            // top of them.
            base.FillTargetFactories(registry);

            // Each binding target name comes from invoking a CustomBindableProperties delegate, so
            // the name used in binding descriptions must match what that delegate returns.
            registry.RegisterFactory(
                new MvxCustomBindingFactory<global::Android.Widget.EditText>(
                    CustomBindableProperties.OnExit.Invoke(),
                    edit => new MvxEditTextOnExitBinding(edit)));

            registry.RegisterFactory(
                new MvxCustomBindingFactory<global::Android.Widget.EditText>(
                    CustomBindableProperties.OnEnter.Invoke(),
                    edit => new MvxEditTextOnEnterBinding(edit)));

            registry.RegisterFactory(new MvxCustomBindingFactory<global::Android.Widget.TextView>(
                CustomBindableProperties.ForegroundColor.Invoke(),
                textview => new MvxTextColorBinding<global::Android.Widget.TextView>(textview)));

            // Registered on View, so the background colour target applies to every widget type,
            // not only text views.
            registry.RegisterFactory(new MvxCustomBindingFactory<global::Android.Views.View>(
                CustomBindableProperties.BackgroundColor.Invoke(),
                view => new MvxBackgroundColorBinding<global::Android.Views.View>(view)));

            // EditText gets three custom targets in total: OnExit, OnEnter and EditorAction.
            registry.RegisterFactory(
                new MvxCustomBindingFactory<global::Android.Widget.EditText>(
                    CustomBindableProperties.EditorAction.Invoke(),
                    edit => new MvxEditTextEditorActionBinding(edit)));
        }
    }
}
