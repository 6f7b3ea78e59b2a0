/*
 * Attaches view binders to views and runs their bindings. The static AttachViewBinder reads a
 * ViewBinderAttribute on the view's type, creates the named binder with the view as its
 * constructor argument, and then binds either now or when the view's binding context is ready. The
 * generic CoreViewBinder holds the view weakly, lets subclasses add bindings to an extended
 * binding set, and records which controls were bound.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DalveVel.Core.Mvvm.Interfaces;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using IMvxBindingContextOwner = MvvmCross.Binding.BindingContext.IMvxBindingContextOwner;

namespace DalveVel.Core.Mvvm
{
    public static class CoreViewBinder
    {
        public static void AttachViewBinder(object owner)
        {
            var binderAttribute = owner.GetType()
                .GetTypeInfo().GetCustomAttribute<ViewBinderAttribute>();
            if (binderAttribute != null)
            {
                // The binder type must have a constructor that takes the owner object.
                var binder = Activator.CreateInstance(
                    binderAttribute.ViewBinderType, owner) as IViewBinder;
                if (binderAttribute.ShouldDelayBind)
                    binder.CreateDelayedBindings();
                else
                    binder.CreateBindings();

                // Views that implement ICommonView keep the binder, which is otherwise referenced
                // only locally.
                var bindableOwner = owner as ICommonView;
                if (bindableOwner != null)
                    bindableOwner.BinderInstance = binder;
            }
        }
    }

    public abstract class CoreViewBinder<TView, TViewModel> : IViewBinder
        where TView : class,ICommon
        where TViewModel : IMvxViewModel
    {
        /// <summary>
        /// A weak reference does not keep the view alive, so BindableView returns null once the
        /// view has been collected.
        /// </summary>
        private WeakReference<TView> WeakBindableView;
        private IBindingSetFactory _bindingFactory;
        private Dictionary<object, object> _currentBindings;

        protected abstract void AddBindings(MvxFluentBindingDescriptionSetEx<TView, TViewModel> bindingSet);
        
        protected CoreViewBinder()
        {
        }

        protected CoreViewBinder(TView view)
        {
            WeakBindableView = new WeakReference<TView>(view);
            // Clears any bindings the view already has before this binder adds its own.
            if (BindableView != null)
                BindableView.ClearAllBindings();
            _bindingFactory = new BindingSetFactory();
        }

        protected MvxFluentBindingDescriptionSetEx<TView, TViewModel> BindingSet()
        {
            return _bindingFactory.BindingSet<TView, TViewModel>(BindableView);
        }

        public TView BindableView
        {
            get => WeakBindableView.TryGetTarget(out var result) ? result : default;
        }

        public void CreateBindings()
        {
            var set = BindingSet();
            AddBindings(set);
            // The bound items are recorded before Apply, so GetControls returns them even if Apply
            // throws, since that exception is caught and ignored.
            _currentBindings = set.GetBindings();
            try{
                set.Apply();
            }
            catch(Exception){}
        }

        public Dictionary<object, object> GetControls()
        {
            return _currentBindings;
        }

        public void CreateDelayedBindings()
        {
            // Defers the whole binding pass to the view's DelayBind callback.
            BindableView.DelayBind(() =>
            {
                CreateBindings();
            });
        }
    }
}
