using MvvmCross.Binding.BindingContext;

namespace DalveVel.Core.Mvvm.Interfaces
{
    /// <summary>
    /// A view or cell that owns a binding context, so a view binder can bind it.
    /// </summary>
    public interface ICommon : IMvxBindingContextOwner
    {
    }
}
