/*
 * MvvmCross application that uses CBCViewModelLocator to create view models.
 */
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm
{
    public class CBCApplication : MvxApplication
    {
        protected override IMvxViewModelLocator CreateDefaultViewModelLocator()
        {
            return new CBCViewModelLocator();
        }
    }
}
