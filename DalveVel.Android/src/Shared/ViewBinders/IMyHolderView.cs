/*
 * Exposes a device name, last-sync text, TextView-typed buttons for sync help and connecting a new
 * holder, an icon label, two warning labels and a toolbar.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IMyHolderView : ICommonView
    {
        TextView DeviceName { get; }
        TextView LastSync { get; }
        TextView HowToSyncButton { get; }
        TextView ConnectNewHolderButton { get; }
        TextView IconLabel { get; }
        TextView SyncBeforeConnecting { get; }
        TextView DisconnectWarningLabel { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
