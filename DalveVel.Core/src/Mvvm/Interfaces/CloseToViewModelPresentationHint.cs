/*
 * Close hint that carries, besides the view model being closed, a target view model type for a
 * presenter to act on.
 */
using System;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm.Interfaces
{
    public class CloseToViewModelPresentationHint : MvxClosePresentationHint
    {
        public CloseToViewModelPresentationHint(IMvxViewModel viewModelToClose, Type viewModelType) : base(viewModelToClose)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; set; }
    }
}
