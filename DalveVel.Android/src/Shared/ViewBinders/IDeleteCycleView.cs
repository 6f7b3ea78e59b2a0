/*
 * Exposes the confirm and decline buttons, a heading and two message labels of a cycle-deletion
 * prompt.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IDeleteCycleView : ICommonView
    {
        Button OkDeleteButton { get; }
        Button DontDeleteButton { get; }
        TextView HeadingLabel { get; }
        TextView MessageLabel1 { get; }
        TextView MessageLabel2 { get; }
    }
}
