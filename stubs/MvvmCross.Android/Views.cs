// Stands in for MvvmCross's Android layer: MvxActivity, MvxActivity<T>, MvxSplashScreenActivity and the Android view presenter.
// Written from the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// An activity showing a view model: it takes the view model its intent was started for in OnCreate, binds
    /// through its binding context and tells the view model of each step of its life.
    /// </summary>
    public class MvxActivity : AppCompatActivity, IMvxView, IMvxBindingContextOwner
    {
        IMvxViewModel _viewModel;

        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, new MvxSimpleLayoutInflater(LayoutInflater));
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet() { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel ??= MvxAndroidViewPresenter.LoadViewModel(this);
            ViewModel?.ViewCreated();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            ViewModel?.ViewDestroy(IsFinishing);
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }
    }

    public class MvxActivity<TViewModel> : MvxActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>
    /// The launcher: shows its layout, brings the app's Setup (the MvxAndroidSetup subclass of the app's assembly)
    /// up once and then starts the app (IMvxAppStart).
    /// </summary>
    public abstract class MvxSplashScreenActivity : AppCompatActivity
    {
        readonly int _resourceId;
        bool _started;

        protected MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(_resourceId);
            var setupType = GetType().Assembly.GetTypes().Single(t => !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t));
            var setup = (MvxAndroidSetup)Activator.CreateInstance(setupType);
            setup.PlatformInitialize(ApplicationContext);
            setup.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_started) return;
            _started = true;
            Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>
    /// Shows a view model's view: the views container gives the view (Setup's lookup and the views named after
    /// their view models). An activity is started with an intent carrying the request; a dialog fragment
    /// ([MvxDialogFragmentPresentation]) is shown over the top activity; another fragment is handed the view
    /// model where the top activity already holds one of its type. Closing finishes the activity or dismisses the
    /// fragment showing the view model.
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        const string LaunchKey = "MvxLaunchData";
        static readonly Dictionary<int, MvxViewModelRequest> Requests = new Dictionary<int, MvxViewModelRequest>();
        static int _nextRequest;

        static Activity TopActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public Task<bool> Show(MvxViewModelRequest request)
        {
            var viewType = FindViewType(request.ViewModelType);
            if (viewType == null)
                return Task.FromResult(false);
            var viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                int key;
                lock (Requests)
                {
                    key = ++_nextRequest;
                    Requests[key] = request;
                }
                var context = (Context)TopActivity ?? Application.Context;
                context.StartActivity(new Intent(context, viewType).PutExtra(LaunchKey, key));
                return Task.FromResult(true);
            }
            if (!(TopActivity is FragmentActivity host) || !typeof(Fragment).IsAssignableFrom(viewType))
                return Task.FromResult(false);
            viewModel ??= Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            if (viewType.GetCustomAttribute<MvxDialogFragmentPresentationAttribute>() != null)
            {
                var dialog = (MvxDialogFragment)Activator.CreateInstance(viewType);
                dialog.ViewModel = viewModel;
                dialog.Show(host.SupportFragmentManager, viewType.Name);
                return Task.FromResult(true);
            }
            var shown = host.SupportFragmentManager.Fragments.OfType<MvxFragment>().LastOrDefault(f => f.GetType() == viewType);
            if (shown == null)
                return Task.FromResult(false);
            shown.ViewModel = viewModel;
            return Task.FromResult(true);
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint)
            => hint is MvxClosePresentationHint close ? Close(close.ViewModelToClose) : Task.FromResult(false);

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            foreach (var activity in Phone.Activities.Reverse())
            {
                if (activity is MvxActivity view && view.ViewModel == viewModel && !activity.IsFinishing)
                {
                    activity.Finish();
                    return Task.FromResult(true);
                }
                if (activity is FragmentActivity host)
                {
                    var dialog = host.SupportFragmentManager.Fragments.OfType<MvxDialogFragment>().LastOrDefault(f => f.ViewModel == viewModel);
                    if (dialog != null)
                    {
                        dialog.Dismiss();
                        return Task.FromResult(true);
                    }
                }
            }
            return Task.FromResult(false);
        }

        static Type FindViewType(Type viewModelType)
        {
            var views = Mvx.IoCProvider.Resolve<IMvxViewsContainer>();
            for (var type = viewModelType; type != null; type = type.BaseType)
            {
                var view = views.GetViewType(type);
                if (view != null) return view;
            }
            return null;
        }

        /// <summary>
        /// The view model an activity was started for: the instance of its request, else one loaded for the request;
        /// an activity started without a request (the launcher's way) loads the view model its type shows.
        /// </summary>
        internal static IMvxViewModel LoadViewModel(MvxActivity activity)
        {
            MvxViewModelRequest request = null;
            var key = activity.Intent?.GetIntExtra(LaunchKey, 0) ?? 0;
            lock (Requests)
                if (Requests.Remove(key, out var found)) request = found;
            if (request is MvxViewModelInstanceRequest instance && instance.ViewModelInstance != null)
                return instance.ViewModelInstance;
            if (request == null)
            {
                Type viewModelType = null;
                for (var type = activity.GetType(); type != null && viewModelType == null; type = type.BaseType)
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(MvxActivity<>))
                        viewModelType = type.GetGenericArguments()[0];
                if (viewModelType == null || viewModelType.IsAbstract)
                    return null;
                request = new MvxViewModelRequest(viewModelType);
            }
            return Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        }
    }
}
