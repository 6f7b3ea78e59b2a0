/*
 * Describes a view that owns an MvvmCross binding context and also carries a title and a binder
 * object.
 */
using MvvmCross.Binding.BindingContext;
using MvvmCross.Views;
 
namespace DalveVel.Core.Mvvm.Interfaces
{
    public interface ICommonView : ICommon, IMvxBindingContextOwner, IMvxView
    {
        string Title { get; set; }
        object BinderInstance { get; set; }
    }
}
