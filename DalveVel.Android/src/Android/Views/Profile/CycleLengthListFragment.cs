/*
 * Shows a dialog where the user picks a cycle length from a fixed list of radio buttons.
 * OnCreateView inflates the layout, labels every button and wires the Select and Cancel buttons.
 * Select copies the checked button's label into the host activity's drop-down text and then closes
 * the dialog. Nothing else is returned to the caller.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Presenters.Attributes;
using AndroidX.Fragment.App;
using DalveVel.Core.Localisation;

namespace DalveVel.Android.Views.Profile
{
    /// <summary>
    /// Registers the Java-side class name so Android can find this fragment by that name.
    /// </summary>
    [Register("CycleLengthListFragment")]
    public class CycleLengthListFragment : DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the dialog attaches the returned view itself.
            var view = inflater.Inflate(Resource.Layout.fragment_cycle_length_list, container, false);
            // The radio buttons must belong to this group for CheckedRadioButtonId to report the
            // choice.
            var radioGroup = view.FindViewById<RadioGroup>(Resource.Id.CycleRadioButtonContainerGroup);

            // These labels are fixed English strings, not localised texts. The label itself is
            // what Select copies out, so the host receives text such as "28 days" rather than a
            // number, and rewording a label changes what the host reads.
            view.FindViewById<RadioButton>(Resource.Id.twentyOne)!.Text = "21 days or less";
            view.FindViewById<RadioButton>(Resource.Id.twentyTwo)!.Text = "22 days";
            view.FindViewById<RadioButton>(Resource.Id.twentyThree)!.Text = "23 days";
            view.FindViewById<RadioButton>(Resource.Id.twentyFour)!.Text = "24 days";
            view.FindViewById<RadioButton>(Resource.Id.twentyFive)!.Text = "25 days";
            view.FindViewById<RadioButton>(Resource.Id.twentySix)!.Text = "26 days";
            view.FindViewById<RadioButton>(Resource.Id.twentySeven)!.Text = "27 days";
            view.FindViewById<RadioButton>(Resource.Id.twentyEight)!.Text = "28 days";
            view.FindViewById<RadioButton>(Resource.Id.twentyNine)!.Text = "29 days";
            view.FindViewById<RadioButton>(Resource.Id.thirty)!.Text = "30 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtyOne)!.Text = "31 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtyTwo)!.Text = "32 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtyThree)!.Text = "33 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtyFour)!.Text = "34 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtyFive)!.Text = "35 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtySix)!.Text = "36 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtySeven)!.Text = "37 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtyEight)!.Text = "38 days";
            view.FindViewById<RadioButton>(Resource.Id.thirtyNine)!.Text = "39 days";
            view.FindViewById<RadioButton>(Resource.Id.forty)!.Text = "40 days";
            view.FindViewById<RadioButton>(Resource.Id.fourtyAndMore)!.Text = "41 days or more";
            view.FindViewById<RadioButton>(Resource.Id.dontKnow)!.Text = "I don't know";
            
            // The handler reads the group's current choice only when Select is tapped, so changing
            // the checked button has no effect until then.
            view.FindViewById<TextView>(Resource.Id.selectButton).Click += (sender, args) =>
            {
                // This is -1 when nothing is checked. FindViewById(-1) then returns null, so
                // Select only dismisses.
                int checkedId = radioGroup.CheckedRadioButtonId;
      
                // The lookup runs on the dialog's own view, not the activity's, because the radio
                // buttons live in this layout.
                RadioButton radioButton = (RadioButton) view.FindViewById(checkedId);
                if (radioButton is not null)
                {
                    // The chosen text goes to the host activity's drop-down text, whose change
                    // the host reads as the selected length. The ! means a missing one throws.
                    Activity.FindViewById<TextView>(Resource.Id.txt_dropdown)!.Text = radioButton.Text;
                }
                // Dismiss runs whether or not a button was checked.
                Dismiss();
            };
            
            // Cancel leaves the host text unchanged.
            view.FindViewById<TextView>(Resource.Id.cancelButton).Click += (sender, args) =>
            {
                Dismiss();
            };

            // The returned view is the root of the inflated layout.
            return view;
        }
    }
}
