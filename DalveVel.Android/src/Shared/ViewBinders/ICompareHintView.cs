using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    /// <summary>
    /// Contract for the compare hint view; its binder adds no bindings.
    /// </summary>
    public interface ICompareHintView : ICommonView
    {
    }
}
