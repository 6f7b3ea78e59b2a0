/*
 * Pairs ITagView with CalendarResultsViewModel through CoreViewBinder; the AddBindings override is
 * empty and declares no bindings.
 */
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Shared.ViewBinders
{
    public class TagViewBinder : CoreViewBinder<ITagView, CalendarResultsViewModel>
    {
        public TagViewBinder(ITagView view) : base(view)
        {
        }

        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ITagView, CalendarResultsViewModel> bindingSet)
        {
        }
    }
}
