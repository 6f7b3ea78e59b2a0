/*
 * Fills the MvvmCross IoC container with navigation, messaging, validation, account, data,
 * algorithm, notification and upgrade services, followed by navigation strategies and view models.
 * Lazy singletons are built on their first resolve and then reused. Types added with RegisterType
 * get a new instance on every resolve. Initialise has to run before anything is resolved, which is
 * why App.Initialize calls it first.
 */
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using DalveVel.Core.Services.API;
using DalveVel.Core.Mvvm;
using MvvmCross.Navigation;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using DalveVel.Core.Commands;
using DalveVel.Core.ViewModels;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Database.Native_App;
using DalveVel.Core.Services.Notifications;
using Plugin.Connectivity;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Messages;
using XUS;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Core.Services;
namespace DalveVel.Core
{
    public class CommonSetup
    {
        public CommonSetup()
        {
        }

        /// <summary>
        /// The strategies are registered under their concrete classes, so callers resolve them by
        /// class, not by an interface.
        /// </summary>
        static void RegisterNavigationStrategies()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<NavigateFromLoginStrategy, NavigateFromLoginStrategy>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<NavigationStartStrategy, NavigationStartStrategy >();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<Helpers.NavigationStrategies.AddDataMenuStrategy, Helpers.NavigationStrategies.AddDataMenuStrategy>();
        }

        /// <summary>
        /// RegisterType gives each resolve a fresh view model, so no view model state is shared
        /// between navigations.
        /// </summary>
        static void RegisterViewModels()
        {
            Mvx.IoCProvider.RegisterType<TodayResultsViewModel, TodayResultsViewModel>();
            Mvx.IoCProvider.RegisterType<CalendarResultsViewModel, CalendarResultsViewModel>();
            Mvx.IoCProvider.RegisterType<CompareResultsViewModel, CompareResultsViewModel>();
            Mvx.IoCProvider.RegisterType<ProfileCycleLengthViewModel, ProfileCycleLengthViewModel>();            
            Mvx.IoCProvider.RegisterType<MyResultsViewModel, MyResultsViewModel>();

            Mvx.IoCProvider.RegisterType<ResultsPagingViewModel, ResultsPagingViewModel>();
           Mvx.IoCProvider.RegisterType<MainMenuViewModel, MainMenuViewModel>();
        }

        public static void Initialise()
        {
            // Navigation and dialogs
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxNavigationCache, MvxNavigationCache>();
            // CBCNavigationService is registered as the IMvxNavigationService, and ConnectAppStart
            // receives it through its constructor.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, CBCNavigationService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();
            // Registers the existing CrossConnectivity.Current instance at once, not lazily. The
            // type parameter is inferred from the property's declared type.
            Mvx.IoCProvider.RegisterSingleton(CrossConnectivity.Current);


            // Validation
            Mvx.LazyConstructAndRegisterSingleton<IEmailValidator, EmailValidator>();
            Mvx.LazyConstructAndRegisterSingleton<IPasswordValidator, PasswordValidator>();
            Mvx.LazyConstructAndRegisterSingleton<IPasswordStrengthCalculator, PasswordStrengthCalculator>();
            // PasswordStrengthCalculator resolves this service in its own constructor. Because
            // both registrations are lazy, their order here does not matter, but both must be
            // registered before the calculator is first resolved.
            Mvx.LazyConstructAndRegisterSingleton<IPwnedPasswordClientService, PwnedPasswordClientService>();
                        
            Mvx.LazyConstructAndRegisterSingleton<IValuesMatchValidator, ValuesMatchValidator>();

            Mvx.LazyConstructAndRegisterSingleton<IAccountService, AccountService>();
            Mvx.LazyConstructAndRegisterSingleton<IProfileService, ProfileService>();
            Mvx.LazyConstructAndRegisterSingleton<IProfileDataProvider, ProfileDataProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IAccountProvider, AccountProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IUserService, UserService>();
            Mvx.LazyConstructAndRegisterSingleton<IRegionalServices, RegionalServices>();
            Mvx.LazyConstructAndRegisterSingleton<INavigationFactory, NavigationFactory>();
            Mvx.LazyConstructAndRegisterSingleton<IDatabaseManager, DatabaseManager>();


            Mvx.LazyConstructAndRegisterSingleton<IAlgorithmDataProvider, AlgorithmDataProvider>();
            
            Mvx.LazyConstructAndRegisterSingleton<IDataSyncProvider, DataSyncProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IDataSyncService, DataSyncService>();
            Mvx.LazyConstructAndRegisterSingleton<INotificationService, NotificationService>();
            Mvx.LazyConstructAndRegisterSingleton<INotificationDataProvider, NotificationDataProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IAlgorithmDataProvider, AlgorithmDataProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IAlgoService, AlgoService>();
            Mvx.LazyConstructAndRegisterSingleton<ICalendarHandler, CalendarHandler>();
            Mvx.LazyConstructAndRegisterSingleton<ISymptomManager, SymptomManager>();
            
            Mvx.LazyConstructAndRegisterSingleton<ICycleWheelCommandBuilder, CycleWheelCommandBuilder>();
            Mvx.LazyConstructAndRegisterSingleton<ICycleWheelFactory, CycleWheelFactory>();
            Mvx.LazyConstructAndRegisterSingleton<ICycleWheelPopupReminders, CycleWheelPopupPopupReminders>();
            Mvx.LazyConstructAndRegisterSingleton<IXamarinUpgradeService, XamarinUpgradeService>();
            Mvx.LazyConstructAndRegisterSingleton<IAzureBlobService, AzureBlobService>();
            Mvx.LazyConstructAndRegisterSingleton<IWaitService, WaitService>();
            Mvx.LazyConstructAndRegisterSingleton<IRandomKeyGenerator, RandomKeyGenerator>();

            // The factory delegate runs on the first resolve of IXamarinUpgradeClient. IAppValues
            // is resolved at that moment, so it must be registered by then.
            Mvx.IoCProvider.RegisterSingleton(typeof(IXamarinUpgradeClient),
                () =>
                {
                    var appValues = Mvx.IoCProvider.Resolve<IAppValues>();
                    // The client gets the upgrade service URL plus a SecureHttpClient built from
                    // the service and application settings.
                    return new XamarinUpgradeClient(appValues.XamarinUpgradeService.Url,
                    new SecureHttpClient(appValues.XamarinUpgradeService, appValues.Application));
                });
            
            // Runs after the service registrations, so the strategies and view models can depend
            // on the services when they are resolved.
            RegisterNavigationStrategies();
            RegisterViewModels();
        }

    }
}
