/*
 * Pairs an ICustomHintView with a CustomHintViewModel through CoreViewBinder. Its AddBindings
 * override adds nothing to the binding set.
 */
using DalveVel.Core.Mvvm;
using MvvmCross.Bindings.BindingContext;
using DalveVel.Core.ViewModels.Hints;

namespace DalveVel.Shared.ViewBinders
{
    public class CustomHintViewBinder : CoreViewBinder<ICustomHintView, CustomHintViewModel>
    {
        #region Constructors
        public CustomHintViewBinder(ICustomHintView view)
            : base(view)
        {
        }
        #endregion

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICustomHintView, CustomHintViewModel> bindingSet)
        {

        }
    }
}
