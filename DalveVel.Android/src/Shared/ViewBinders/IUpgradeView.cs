/*
 * Exposes a progress bar plus updating and internet labels for the upgrade screen.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IUpgradeView : ICommonView
    {
        ProgressBar ProgressBar { get; }
        TextView UpdatingLabel { get; }
        TextView InternetLabel { get; }
    }
}
