/*
 * Shows a web page that needs the network. On Initialize and on each connectivity change, it
 * checks whether the host from GetUrlHost is reachable on port 80 within 5000 ms and sets
 * ShowError from the result. The subclass's URL from GetUrl is loaded into Url only while no error
 * is shown. All changes to Url go through the virtual SetUrl, which raises the change
 * notification.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Services;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.ViewModels.Base
{
    public abstract class BaseWebViewModel : BaseViewModel, IRequiresInternet, ISubscribable
    {
        protected string _url;

        protected readonly IConnectivity Connectivity;

        private bool _showError;

        protected BaseWebViewModel(
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IConnectivity connectivity,
            IMvxMessenger messenger) : base(navigationService,
                                            alertService,
                                            analyticsService,
                                            messenger)
        {
            Connectivity = connectivity;
        }

		protected abstract string GetUrl();

        protected virtual void SetUrl(string url)
        {
            _url = url;
            RaisePropertyChanged(() => Url);
        }

        protected virtual string GetUrlHost()
        {
            return App.CurrentEnvironment.BaseUrl;
        }

        /// <summary>
        /// Explicit interface members forward to the base subscription methods, so callers holding
        /// an ISubscribable reach them.
        /// </summary>
        void ISubscribable.Subscribe()
        {
            base.Subscribe();
        }

		void ISubscribable.Unsubscribe()
        {
            base.Unsubscribe();
        }

        /// <summary>
        /// While the error is shown, the previous Url stays unchanged.
        /// </summary>
        protected virtual void SetupUrl()
        {
            if (!ShowError)
            {
                Url = GetUrl();
            }
        }

        /// <summary>
        /// If the device is connected but the host is unreachable, ShowError keeps its previous
        /// value. SetupUrl runs in every branch.
        /// </summary>
        protected override async Task HandleInternetStatusChange(ConnectivityChangedEventArgs args)
        {
            if (args.IsConnected)
            {
                var baseUrl = GetUrlHost();
                if (await Connectivity.IsRemoteReachable(baseUrl, 80, 5000))
                {
                    ShowError = false;
                }
            }
            else
            {
                ShowError = true;
            }

            SetupUrl();
        }

		/// <summary>
		/// The interface method returns void, so callers cannot await completion of the status
		/// handling.
		/// </summary>
		async void IRequiresInternet.HandleInternetChange(ConnectivityChangedEventArgs args)
		{
            await HandleInternetStatusChange(args);
		}

		/// <summary>
		/// The setter goes through the virtual SetUrl so subclasses can intercept every URL change.
		/// </summary>
		public string Url
        {
            get => _url;
            set => this.SetUrl(value);
        }

        public bool ShowError
        {
            get => _showError;
            set => SetProperty(ref _showError, value);
        }

        public string ErrorText => CoreText.CT_Alert_Common_InternetConnectionError_Title;

        public override async Task Initialize()
        {
            var baseUrl = GetUrlHost();
            // Because of short-circuiting, the reachability probe runs only when the device
            // reports a connection.
            ShowError = !Connectivity.IsConnected || !await Connectivity.IsRemoteReachable(baseUrl, 80, 5000);
            SetupUrl();

            await base.Initialize();
        }
	}
}
