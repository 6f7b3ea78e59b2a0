using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    /// <summary>
    /// Contract for the custom hint view; its binder adds no bindings.
    /// </summary>
    public interface ICustomHintView : ICommonView
    {
    }
}
