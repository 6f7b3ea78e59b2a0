using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    /// <summary>
    /// Contract for the empty cycle-length page; its binder adds no bindings.
    /// </summary>
    public interface ICycleLengthEmptyView : ICommonView
    {
    }
}
