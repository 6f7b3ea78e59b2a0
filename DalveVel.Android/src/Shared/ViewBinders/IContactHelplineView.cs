/*
 * Lists the text views that the helpline contact screen fills in, including opening hours and the
 * build version.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IContactHelplineView : ICommonView
    {
        TextView Subheading { get; }
        TextView OpenHours { get; }
        TextView ContactNumber { get; }
        TextView ContactNumberInfo { get; }
        TextView InformationNeededTitle { get; }
        TextView LOTNumbersCaption { get; }
        TextView AccessResults { get; }
        TextView BuildVersion { get; }
    }
}
