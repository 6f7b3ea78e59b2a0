/*
 * Two fragment bases, one non-generic and one generic over the view model type, that inflate a
 * layout supplied by the subclass and bind on resume. Each gets a binding context from the IoC
 * container when none is set. On every resume each attaches the shared view binder and reassigns
 * the data context to the current view model.
 */
using Android.OS;
using Android.Views;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using DalveVel.Core.Mvvm;

namespace DalveVel.Android.Mvvm
{
    /// <summary>
    /// Non-generic form, so ViewModel is untyped here.
    /// </summary>
    public abstract class MvxSupportFragment : MvxFragment
    {
        protected abstract int LayoutResource { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (BindingContext == null)
            {
                BindingContext = Mvx.IoCProvider.Resolve<IMvxBindingContext>();
            }

            base.OnCreate(savedInstanceState);
            // attachToRoot is false because the fragment manager adds the returned view to
            // container.
            return inflater.Inflate(LayoutResource, container, false);
        }

        public override void OnResume()
        {
            base.OnResume();
            CoreViewBinder.AttachViewBinder(this);
            DataContext = ViewModel;
        }
    }

    /// <summary>
    /// Generic form that only requires a class implementing IMvxViewModel, not a BaseViewModel.
    /// </summary>
    public abstract class MvxSupportFragment<TViewModel> : MvxFragment<TViewModel> where TViewModel : class, IMvxViewModel
    {
        protected abstract int LayoutResource { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (BindingContext == null)
            {
                BindingContext = Mvx.IoCProvider.Resolve<IMvxBindingContext>();
            }
            
            base.OnCreate(savedInstanceState);
            return inflater.Inflate(LayoutResource, container, false);
        }
        
        public override void OnResume()
        {
            base.OnResume();
            CoreViewBinder.AttachViewBinder(this);
            DataContext = ViewModel;
        }
    }
}
