using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    /// <summary>
    /// Contract for the calendar hint view; its binder adds no bindings.
    /// </summary>
    public interface ICalendarHintView : ICommonView
    {
    }
}
