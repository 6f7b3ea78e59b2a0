/*
 * Custom MvvmCross app start. When the framework asks for the first view model, it starts
 * analytics, turns connectivity changes into messenger broadcasts, and checks the database schema
 * against the environment's version. It then hands control to a navigation strategy that the
 * factory picks for this type, and that strategy decides the first screen.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Messages;
using DalveVel.Core.Services;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System.Threading.Tasks;

namespace DalveVel.Core
{
    public class ConnectAppStart : MvxAppStart
    {
        readonly IDatabaseManager _databaseManager;
        readonly INavigationFactory _navigationFactory;
        INavigationStrategy _startStrategy = null;

        /// <summary>
        /// Republishes each connectivity event as an InternetStatusChangeMessage, so subscribers
        /// only need the messenger and not the connectivity plugin.
        /// </summary>
        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new InternetStatusChangeMessage(this, e));
        }

        public ConnectAppStart(IMvxApplication application, IMvxNavigationService navigationService, INavigationFactory navigationFactory, 
            IDatabaseManager databaseManager) : base(application, navigationService)
        {
            _navigationFactory = navigationFactory;
            _databaseManager = databaseManager;
        }

        void InitialiseDatabaseManager()
        {         
            // A false result only shows an error alert. Startup still goes on to navigation
            // afterwards.
            if (!_databaseManager.CheckForUpdates(App.CurrentEnvironment.DatabaseVersion))
            {
                Mvx.IoCProvider.Resolve<IAlertService>().ShowError("Migration Failed", "Error");

            }
        }

        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Start();
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;

            InitialiseDatabaseManager();
            // The strategy is chosen by passing this class's runtime type to the factory.
            _startStrategy = _navigationFactory.CreateStrategy(GetType());
            // The null-conditional means a null strategy returns a null Task instead of throwing.
            return _startStrategy?.Execute();
        }
    }
}
