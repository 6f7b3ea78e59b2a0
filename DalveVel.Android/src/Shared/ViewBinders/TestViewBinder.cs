/*
 * Pairs the test view with its view model but adds no bindings, so this binder sends the view
 * nothing.
 */
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;

namespace DalveVel.Shared.ViewBinders
{
    public class TestViewBinder : CoreViewBinder<ITestView, TestViewModel>
    {
        public TestViewBinder(ITestView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ITestView, TestViewModel> bindingSet)
        {
        }
    }
}
