using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    /// <summary>
    /// Contract for the tag view; its binder adds no bindings.
    /// </summary>
    public interface ITagView : ICommonView
    {
    }
}
