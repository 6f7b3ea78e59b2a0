/*
 * Declares an empty BaseViewModel subclass with a parameterless constructor.
 */
using DalveVel.Core.Mvvm;

namespace DalveVel.Core.ViewModels
{
    public class TestViewModel : BaseViewModel
    {
        public TestViewModel()
        {
        }
    }
}
