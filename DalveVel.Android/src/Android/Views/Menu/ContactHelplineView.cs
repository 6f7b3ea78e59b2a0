/*
 * Shows the contact-helpline screen using the contact_helpline_screen layout. On creation it
 * titles the toolbar from the view model, installs the toolbar as the support action bar and turns
 * on the up arrow. Beyond that setup, it only exposes its labels as properties so
 * IContactHelplineView callers can reach them.
 */
using Android.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinderAttribute(typeof(ContactHelplineViewBinder), false)]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AltatraMain" )]
    public class ContactHelplineView : BaseActivity<ContactHelplineViewModel>, IContactHelplineView
    {
        protected override int LayoutResource => Resource.Layout.contact_helpline_screen;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // SetSupportActionBar must come before the SupportActionBar call, because that
            // property refers to the action bar built from this toolbar.
            Toolbar.Title = ViewModel.Title;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// None of these labels is stored. Every read repeats the FindViewById search and yields
        /// null when the id is absent from the layout.
        /// </summary>
        public TextView Subheading => FindViewById<TextView>(Resource.Id.contact_helpline_subheading_caption);
        public TextView OpenHours => FindViewById<TextView>(Resource.Id.contact_helpline_callamber_label);
        public TextView ContactNumber => FindViewById<TextView>(Resource.Id.contact_helpline_guestline_label);
        public TextView ContactNumberInfo => FindViewById<TextView>(Resource.Id.statementLabel);
        public TextView LOTNumbersCaption => FindViewById<TextView>(Resource.Id.contact_helpline_numbers_caption);
        public TextView InformationNeededTitle => FindViewById<TextView>(Resource.Id.contact_helpline_note_caption);
        public TextView AccessResults => FindViewById<TextView>(Resource.Id.contact_helpline_lost_caption);
        public TextView BuildVersion => FindViewById<TextView>(Resource.Id.versionCode);
        /// <summary>
        /// Explicit interface implementation, so ICommonView.Title maps straight onto the
        /// activity's Title.
        /// </summary>
        string ICommonView.Title { get => base.Title; set => base.Title = value; }
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);
        /// <summary>
        /// Holds whatever object is assigned; nothing in this class reads it.
        /// </summary>
        public object BinderInstance { get; set; }
    }
}
