/*
 * Exposes the Android widgets of a cycle-creation screen: an OK button, first-day and
 * recommendation text, a length radio group with default and custom choices, and the length entry
 * field with its unit and minimum-length layout.
 */
using Android.Widget;
using DalveVel.Core.Mvvm.Interfaces;

namespace DalveVel.Shared.ViewBinders
{
    public interface ICreateCycleView : ICommonView
    {
        Button OkButton { get; }
        TextView FirstDay { get; }
        TextView Recommendation { get; }
        RadioGroup CycleLengthRadioGroup { get; }
        Button UseDefaultRadioButton { get; }
        Button UseCustomRadioButton { get; }
        EditText CycleLength { get; }
        TextView CycleLengthUnit { get; }
        LinearLayout CycleMinimumLength { get; }
    }
}
