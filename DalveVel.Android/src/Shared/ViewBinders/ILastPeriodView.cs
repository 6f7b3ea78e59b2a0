/*
 * Extends ICommon rather than ICommonView, exposing a header, a title, a don't-know checkbox, a
 * Next button and a list of weekday strings.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;
using System.Collections.Generic;

namespace DalveVel.Shared.ViewBinders
{
    public interface ILastPeriodView: ICommon
    {
        TextView Header { get; }
        TextView LastPeriodTitle { get; }
        CheckBox DontKnow { get; }
        Button Next { get; }
        List<string> WeekDays { get; }
    }
}
