/*
 * Exposes how-to-use video and leaflet download buttons, a file-size label and an AndroidX
 * toolbar.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IInstructionsView : ICommonView
    {
        Button HowToUseVideo { get; }
        Button DownloadLeaflet { get; }
        TextView FileSize { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
