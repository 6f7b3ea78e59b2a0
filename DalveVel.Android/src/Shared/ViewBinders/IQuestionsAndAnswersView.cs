/*
 * Exposes AboutApp, AboutConnecting and OtherQandA buttons plus a toolbar for the
 * questions-and-answers screen.
 */
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface IQuestionsAndAnswersView : ICommonView
    {
        Button AboutApp { get; }
        Button AboutConnecting { get; }
        Button OtherQandA { get; }
        AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
    }
}
