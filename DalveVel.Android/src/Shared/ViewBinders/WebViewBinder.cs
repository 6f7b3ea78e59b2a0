/*
 * Sets the web view's Title and Url from the view model. Both targets are named by strings, so
 * renaming those view properties breaks the binding without a compile error.
 */
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Base;

namespace DalveVel.Shared.ViewBinders
{
    public class WebViewBinder : CoreViewBinder<IWebView, BaseWebViewModel>
    {
        public WebViewBinder(IWebView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<IWebView, BaseWebViewModel> bindingSet)
        {
            bindingSet.Bind(BindableView).For("Title").To(vm => vm.Title);
            bindingSet.Bind(BindableView).For("Url").To(vm => vm.Url);
        }
    }
}
