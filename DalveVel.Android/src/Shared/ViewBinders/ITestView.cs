/*
 * Exposes a single AndroidX RecyclerView for the test screen.
 */
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ITestView : ICommonView
    {
        RecyclerView TestRecyclerView { get; }
    }
}
