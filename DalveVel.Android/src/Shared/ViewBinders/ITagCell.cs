using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    /// <summary>
    /// Contract for one tag cell; its binder adds no bindings.
    /// </summary>
    public interface ITagCell : ICommonView
    {
    }
}
