/*
 * Base view model that connects MvvmCross view lifecycle callbacks to shared services. The
 * constructors store the navigation, alert, analytics and messenger services, and build a
 * navigation strategy for the concrete type through the INavigationFactory resolved from the IoC
 * container. When the view appears or disappears, view models that implement ISubscribable get
 * Subscribe or Unsubscribe calls. View models that implement IRequiresInternet receive
 * InternetStatusChangeMessage events through a messenger token, which Subscribe creates and
 * Unsubscribe releases. A busy indicator shown through ShowIsBusy is hidden again when the view is
 * destroyed.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Services;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.Mvvm
{
    public class BaseViewModel : MvxViewModel
    {
        protected IMvxNavigationService NavigationService { get; }
        protected readonly IAlertService AlertService;
        protected readonly IAnalyticsService AnalyticsService;
        /// <summary>
        /// Holds the messenger passed to the public constructor; Subscribe and Unsubscribe both use
        /// it, so it must be set before either runs.
        /// </summary>
        protected readonly IMvxMessenger cat;
        /// <summary>
        /// Non-null only while subscribed to internet status messages, and it also stops a second
        /// subscription from being made.
        /// </summary>
        private MvxSubscriptionToken _internetStatusChangeToken;
        private string _title;
        protected bool _hostAppeared;
        private bool _activatedByHost;
        /// <summary>
        /// The base implementation throws, so overrides must not call base.
        /// </summary>
        protected virtual Task HandleInternetStatusChange(ConnectivityChangedEventArgs args)
        {
            throw new System.Exception("do not call base method");
        }
        /// <summary>
        /// Messenger callback that forwards the event args only when this instance implements
        /// IRequiresInternet.
        /// </summary>
        private void HandleMessage(InternetStatusChangeMessage obj)
        {
            if (this is IRequiresInternet vm) vm.HandleInternetChange(obj.Args);
        }
        protected BaseViewModel()
        {
            var factory = Mvx.IoCProvider.Resolve<INavigationFactory>();
            NavigationStrategy = factory.CreateStrategy(GetType());
        }
        protected INavigationStrategy NavigationStrategy { get; set; }
        /// <summary>
        /// Chains to the protected constructor first, so NavigationStrategy exists before the
        /// services are stored. The analytics entry records this instance's ToString() under the
        /// key Started.
        /// </summary>
        public BaseViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger)
            : this()
        {
            NavigationService = navigationService;
            AlertService = alertService;
            AnalyticsService = analyticsService;
            cat = messenger;
            AnalyticsService.Log("ViewModel", new System.Collections.Generic.Dictionary<string, string>{{"Started",ToString()}});
        }
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        /// <summary>
        /// A second call while the token is held does nothing, and view models without
        /// IRequiresInternet never subscribe.
        /// </summary>
        protected virtual void Subscribe()
        {
            if (this is IRequiresInternet && _internetStatusChangeToken == null)
            {
                _internetStatusChangeToken = cat.Subscribe<InternetStatusChangeMessage>(HandleMessage);
            }
        }
        /// <summary>
        /// Clearing the token lets a later Subscribe register again.
        /// </summary>
        protected virtual void Unsubscribe()
        {
            if (_internetStatusChangeToken != null)
            {
                cat.Unsubscribe<InternetStatusChangeMessage>(_internetStatusChangeToken);
                _internetStatusChangeToken = null;
            }
        }
        /// <summary>
        /// A null message becomes an empty string before it reaches the alert service.
        /// </summary>
        protected Task ShowIsBusy(string busyMessage = null) { busyMessage = busyMessage ?? ""; return AlertService.ShowBusyIndicator(busyMessage); }
        protected void HideIsBusy() { AlertService.HideBusyIndicator(); }
        public void Close() => NavigationService.Close(this);
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Only ISubscribable view models are subscribed, and the call goes through the
            // interface method.
            if (this is ISubscribable v) v.Subscribe();
        }
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            if (this is ISubscribable v) v.Unsubscribe();
        }
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Hides the busy indicator so it does not stay on screen after the view is gone.
            AlertService.HideBusyIndicator();
        }
        public override Task Initialize()
        {
            // Builds the strategy again with the same factory and type that the constructor used.
            var factory = Mvx.IoCProvider.Resolve<INavigationFactory>();
            NavigationStrategy = factory.CreateStrategy(GetType());
            return base.Initialize();
        }
        /// <summary>
        /// Records whether the hosting view appeared and whether it activated this view model;
        /// subclasses can read _hostAppeared.
        /// </summary>
        public virtual void HostAppearing(bool appeared, bool activatedByHost)
        {
            _hostAppeared = appeared;
            _activatedByHost = activatedByHost;
        }
        private static System.Collections.Generic.Dictionary<string, int> typeCounts = new System.Collections.Generic.Dictionary<string, int>();
    }
    /// <summary>
    /// Variant for navigation that carries a parameter: MvvmCross passes the navigation value to
    /// Prepare before Initialize.
    /// </summary>
    public abstract class BaseViewModel<TParameter> : BaseViewModel, IMvxViewModel<TParameter>
    {
        public BaseViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        public abstract void Prepare(TParameter parameter);
    }
}
