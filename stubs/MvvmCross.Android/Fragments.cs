// Stands in for MvvmCross's Android layer: MvxFragment, MvxFragment<T>, MvxDialogFragment, the dialog presentation
// attribute and the fragment pager adapter. Written from the callers.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    /// <summary>
    /// A fragment showing a view model it is handed (ViewModel setter); its binding context is whatever the
    /// fragment sets. It tells the view model of each step of its life.
    /// </summary>
    public class MvxFragment : Fragment, IMvxView, IMvxBindingContextOwner
    {
        IMvxViewModel _viewModel;

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext?.DataContext;
            set
            {
                if (BindingContext != null)
                    BindingContext.DataContext = value;
            }
        }

        public virtual IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = value;
                OnViewModelSet();
            }
        }

        public virtual void OnViewModelSet() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        public override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        public override void OnDestroy()
        {
            ViewModel?.ViewDestroy();
            BindingContext?.ClearAllBindings();
            base.OnDestroy();
        }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }

    /// <summary>A dialog fragment with its own binding context, so a data context can be given before it shows.</summary>
    public abstract class MvxDialogFragment : DialogFragment, IMvxView, IMvxBindingContextOwner
    {
        IMvxViewModel _viewModel;

        protected MvxDialogFragment()
        {
            BindingContext = new MvxBindingContext();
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
            }
        }

        public override void OnDestroy()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    /// <summary>The fragment is shown as a dialog over the current activity.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxDialogFragmentPresentationAttribute : Attribute
    {
    }
}

namespace MvvmCross.Platforms.Android.Views.ViewPager
{
    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, string tag, Type fragmentType, MvxViewModelRequest request)
        {
            Title = title;
            Tag = tag;
            FragmentType = fragmentType;
            Request = request;
        }

        public string Title { get; }
        public string Tag { get; }
        public Type FragmentType { get; }
        public MvxViewModelRequest Request { get; }
    }

    /// <summary>
    /// One page per fragment info: the page's fragment is made from its type and handed the view model of its
    /// request (the instance itself for an instance request); made pages are kept by the fragment manager.
    /// </summary>
    public class MvxCachingFragmentStatePagerAdapter : FragmentPagerAdapter
    {
        readonly List<MvxViewPagerFragmentInfo> _fragments;

        public MvxCachingFragmentStatePagerAdapter(Context context, FragmentManager fragmentManager, List<MvxViewPagerFragmentInfo> fragments) : base(fragmentManager)
        {
            _fragments = fragments;
        }

        public override int Count => _fragments.Count;

        public override Fragment GetItem(int position)
        {
            var info = _fragments[position];
            var fragment = (Fragment)Activator.CreateInstance(info.FragmentType);
            if (fragment is MvxFragment view)
                view.ViewModel = (info.Request as MvxViewModelInstanceRequest)?.ViewModelInstance
                    ?? Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(info.Request, null);
            return fragment;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(_fragments[position].Title);
    }
}
