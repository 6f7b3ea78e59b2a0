/*
 * Gives the empty cycle-length view a binder that registers no bindings, so nothing in it is tied
 * to BaseCycleLengthViewModel.
 */
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Profile;
using AltaTra.Connect.Core.Helpers;

namespace DalveVel.Shared.ViewBinders
{
    public class CycleLengthEmptyViewBinder : CoreViewBinder<ICycleLengthEmptyView, BaseCycleLengthViewModel>
    {
        public CycleLengthEmptyViewBinder(ICycleLengthEmptyView view) : base(view)
        {
        }

        /// <summary>
        /// The override adds nothing and does not call the base method.
        /// </summary>
        protected override void AddBindings(MvxFluentBindingDescriptionSetEx<ICycleLengthEmptyView, BaseCycleLengthViewModel> bindingSet)
        {
        }
    }
}
