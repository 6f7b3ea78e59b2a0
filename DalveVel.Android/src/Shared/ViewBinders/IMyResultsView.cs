using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    /// <summary>
    /// Contract for the results container, whose today button follows the view model.
    /// </summary>
    public interface IMyResultsView : ICommonView
    {
        bool ShowTodayButton { get; set; }
    }
}
