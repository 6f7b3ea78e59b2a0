/*
 * Pairs the tag cell view with TagItemViewModel through CoreViewBinder; the AddBindings override
 * is empty, so no bindings are declared here.
 */
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels;


namespace DalveVel.Shared.ViewBinders
{
    public class TagCellViewBinder : CoreViewBinder<ITagCell, TagItemViewModel>
    {
        public TagCellViewBinder(ITagCell cell) : base(cell)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ITagCell, TagItemViewModel> bindingSet)
        {
        }
    }
}
