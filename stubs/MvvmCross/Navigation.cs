// Stands in for MvvmCross (MvvmCross.Navigation: navigation service and cache), written from the callers.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation.EventArguments
{
    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; set; }
        bool Cancel { get; set; }
    }

    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public IMvxViewModel ViewModel { get; set; }
        public bool Cancel { get; set; }
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationCache
    {
        bool AddValue<T>(string key, T value);
        bool Contains(string key);
        T GetValue<T>(string key);
        void RemoveValue(string key);
    }

    public class MvxNavigationCache : IMvxNavigationCache
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public bool AddValue<T>(string key, T value)
        {
            lock (_values)
            {
                if (_values.ContainsKey(key)) return false;
                _values[key] = value;
                return true;
            }
        }

        public bool Contains(string key)
        {
            lock (_values) return _values.ContainsKey(key);
        }

        public T GetValue<T>(string key)
        {
            lock (_values) return _values.TryGetValue(key, out var value) && value is T typed ? typed : default;
        }

        public void RemoveValue(string key)
        {
            lock (_values) _values.Remove(key);
        }
    }

    public interface IMvxNavigationService
    {
        Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<TResult> Navigate<TParameter, TResult>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Loads the view model through the loader (which runs Prepare and Initialize), then asks the
    /// view dispatcher to show it. Result navigation waits until Close hands a result back.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private IMvxViewDispatcher _viewDispatcher;

        public MvxNavigationService(IMvxNavigationCache navigationCache, IMvxViewModelLoader viewModelLoader)
        {
            NavigationCache = navigationCache;
            ViewModelLoader = viewModelLoader;
        }

        protected IMvxNavigationCache NavigationCache { get; }
        protected IMvxViewModelLoader ViewModelLoader { get; }

        public IMvxViewDispatcher ViewDispatcher
        {
            get => _viewDispatcher ?? (_viewDispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>());
            set => _viewDispatcher = value;
        }

        protected virtual async Task<bool> Show(MvxViewModelRequest request, IMvxViewModel viewModel, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
                return false;
            var instanceRequest = new MvxViewModelInstanceRequest(viewModel)
            {
                PresentationValues = request.PresentationValues,
                ParameterValues = request.ParameterValues
            };
            return await ViewDispatcher.ShowViewModel(instanceRequest).ConfigureAwait(false);
        }

        private static MvxViewModelRequest Request(Type viewModelType, IMvxBundle presentationBundle)
            => new MvxViewModelRequest(viewModelType, null, presentationBundle);

        public virtual async Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            // The given instance is shown as it is, and no lifecycle runs on it in this stub.
            // MvvmCross first reloads it through the view model loader.
            var request = new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data };
            return await Show(request, viewModel, cancellationToken).ConfigureAwait(false);
        }

        public virtual async Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = Request(viewModelType, presentationBundle);
            // This stub raises no WillNavigate or DidNavigate event, so it never reads the Cancel
            // flag on these args. MvvmCross raises both events and returns false when a handler
            // sets Cancel.
            var viewModel = ViewModelLoader.LoadViewModel(request, null, new MvxNavigateEventArgs(null));
            return await Show(request, viewModel, cancellationToken).ConfigureAwait(false);
        }

        public virtual async Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = Request(viewModelType, presentationBundle);
            var viewModel = ViewModelLoader.LoadViewModel(request, param, null, new MvxNavigateEventArgs(null));
            return await Show(request, viewModel, cancellationToken).ConfigureAwait(false);
        }

        public virtual async Task<TResult> Navigate<TParameter, TResult>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = Request(viewModelType, presentationBundle);
            var viewModel = (IMvxViewModelResult<TResult>)ViewModelLoader.LoadViewModel(request, param, null, new MvxNavigateEventArgs(null));
            return await ShowForResult(request, viewModel, cancellationToken).ConfigureAwait(false);
        }

        private async Task<TResult> ShowForResult<TResult>(MvxViewModelRequest request, IMvxViewModelResult<TResult> viewModel, CancellationToken cancellationToken)
        {
            var closed = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = closed;
            using (cancellationToken.Register(() => closed.TrySetCanceled()))
            {
                if (!await Show(request, viewModel, cancellationToken).ConfigureAwait(false))
                    return default;
                try
                {
                    return (TResult)await closed.Task.ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return default;
                }
            }
        }

        public virtual Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public virtual Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
            => Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public virtual Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter, TResult>
            => Navigate<TParameter, TResult>(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
            => ViewDispatcher.ChangePresentation(hint);

        public virtual Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
            => ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel));

        /// <summary>The result is handed to the awaiting Navigate before the view closes.</summary>
        public virtual async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return await Close((IMvxViewModel)viewModel, cancellationToken).ConfigureAwait(false);
        }
    }
}
