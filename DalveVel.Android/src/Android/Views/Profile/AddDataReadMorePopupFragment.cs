/*
 * Dialog fragment that inflates the add-data popup layout and sets its description to a localised
 * caption. Tapping the close image dismisses the dialog. The window background is cleared so only
 * the layout's own drawing shows around the content.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DalveVel.Core.Localisation;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace DalveVel.Android.Views.Profile
{
    [MvxDialogFragmentPresentation]
    [Register("AddDataReadMorePopupFragment")]
    public class AddDataReadMorePopupFragment : MvxDialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_popup_calendar_add_data, container, false);
            // The ! only silences the compiler, so a layout without this id throws here.
            view.FindViewById<TextView>(Resource.Id.description)!.Text = CoreText.CT_Alert_AddData_Delete_Caption;
            view.FindViewById<ImageView>(Resource.Id.closeButton).Click += (sender, args) =>
            {
                Dismiss();
            };
            
            // Replaces the default dialog window background, which would otherwise frame the
            // popup.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return view;
        }
    }
}
