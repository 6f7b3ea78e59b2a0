/*
 * Base fragment that inflates a layout supplied by the subclass and binds its view model when
 * resumed. A binding context comes from the IoC container if none exists yet, and each resume
 * reattaches the view binder and resets the data context to the view model.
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
    public abstract class BaseCycleFragment<T> : MvxFragment<T> where T:BaseViewModel, IMvxViewModel
    {
        protected abstract int LayoutResource { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (BindingContext == null)
            {
                BindingContext = Mvx.IoCProvider.Resolve<IMvxBindingContext>();
            }

            base.OnCreate(savedInstanceState);
            // attachToRoot is false because the fragment manager inserts the returned view into
            // container itself.
            var v = inflater.Inflate(LayoutResource, container, false);
            
            return v;
        }

        public override void OnResume()
        {
            base.OnResume();
            CoreViewBinder.AttachViewBinder(this);
            DataContext = ViewModel;
        }
    }
}
