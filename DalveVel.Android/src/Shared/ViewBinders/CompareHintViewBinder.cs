/*
 * Pairs ICompareHintView with CompareHintViewModel through CoreViewBinder; its AddBindings
 * override is empty, so this binder declares no bindings of its own.
 */
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Hints;

namespace DalveVel.Shared.ViewBinders
{
    public class CompareHintViewBinder : CoreViewBinder<ICompareHintView, CompareHintViewModel>
    {
        public CompareHintViewBinder(ICompareHintView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICompareHintView, CompareHintViewModel> bindingSet)
        {
        }
    }
}
