/*
 * An activity where the user picks a cycle length from a popup list, shown as text. Text changes
 * flow into the view model's SelectedLength. Values written to this view's SelectedLength update
 * the text and swap one of three fragments into the container according to the numeric key. The
 * text handler is detached during that write so the two directions do not feed each other.
 */
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using System;
using System.Collections.Generic;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DalveVel.Android.Views.Profile
{
    [ViewBinder(typeof(CycleLengthViewBinder))]
    [Activity(
        Theme = "@style/Theme.AppCompat.Light.NoActionBar",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class CycleLengthView :
        BaseActivity<ProfileCycleLengthViewModel>,
        ICycleLengthView,
        ICycleLengthContainerView,
        ICommonView
    {
        /// <summary>
        /// Holds the last value given to SelectedLength, kept even when SetSelectedLength returns
        /// early.
        /// </summary>
        private KeyValuePair<int, string> _selectedLength;

        /// <summary>
        /// Each fragment is created the first time it is needed, shares this activity's ViewModel,
        /// and is reused on later switches.
        /// </summary>
        private CycleLengthDaysFragment _cycleLengthDaysFragment;
        private CycleLengthDontKnowFragment _cycleLengthDontKnowFragment;
        private CycleLengthEmptyFragment _cycleLengthEmptyFragment;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Toolbar.Title = "   ";
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            PopupButton.Click += (sender, args) =>
            {
                // Each tap builds a new list fragment and shows it as a dialog.
                var fragment = new CycleLengthListFragment();
                fragment.Show(SupportFragmentManager, "Cycle Lengths");
            };
            PopupText.TextChanged += OnPopupTextOnTextChanged;
            InfoButton.Click += InfoButton_Click;
        }
        private void InfoButton_Click(object sender, EventArgs e)
        {
            ViewModel.ShowHelpCommand.ExecuteAsync();
        }

        /// <summary>
        /// Builds the view model's selection from the shown text: the first two characters are
        /// parsed as the key, and the whole text becomes the value. Text starting "28" gives key
        /// 28. If those two characters are not a number, TryParse leaves the key at 0.
        /// </summary>
        private void OnPopupTextOnTextChanged(
            object sender,
            TextChangedEventArgs args)
        {
            var orginalText = PopupText.Text;
            int.TryParse(orginalText.Substring(0, 2), out var l);
            ViewModel.SelectedLength = new KeyValuePair<int, string>(l, orginalText);
        }

        protected override int LayoutResource => Resource.Layout.cyclelength_view;

        /// <summary>
        /// Each of these properties calls FindViewById on every read instead of caching the view.
        /// </summary>
        public LinearLayout PopupButton => FindViewById<LinearLayout>(Resource.Id.button_drop);

        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        public TextView WelcomeMessage => FindViewById<TextView>(Resource.Id.lastperioddate_msg);

        public TextView CycleLengthTitle => FindViewById<TextView>(Resource.Id.cyclelength_title);

        public ImageView InfoButton => FindViewById<ImageView>(Resource.Id.info_button);

        public Button Next => FindViewById<Button>(Resource.Id.cyclelength_next);

        public TextView PopupText => FindViewById<TextView>(Resource.Id.txt_dropdown);

        public KeyValuePair<int, string> SelectedLength
        {
            get => _selectedLength;
            set => SetSelectedLength(value);
        }

        /// <summary>
        /// Stores the value, but changes nothing on screen while the view model reports IsSelecting
        /// or when the value equals NullLength.
        /// </summary>
        private void SetSelectedLength(KeyValuePair<int, string> selectedLength)
        {
            _selectedLength = selectedLength;

            if (ViewModel != null && ViewModel.IsSelecting)
            {
                return;
            }

            if (_selectedLength.Equals(ProfileCycleLengthViewModel.NullLength))
            {
                return;
            }

            // Detaching the handler stops this write from running OnPopupTextOnTextChanged and
            // pushing the same value back into ViewModel.SelectedLength.
            PopupText.TextChanged -= OnPopupTextOnTextChanged;
            PopupText.Text = _selectedLength.Value;
            PopupText.TextChanged += OnPopupTextOnTextChanged;

            // IsBetween(22, 40, true) selects the empty fragment, keys of exactly 21 or 41 select
            // the days fragment, and any other key, such as 0 from unparsable text, selects the
            // don't-know fragment.
            if (_selectedLength.Key.IsBetween(22, 40, true))
            {

                _cycleLengthEmptyFragment ??= new CycleLengthEmptyFragment()
                {
                    ViewModel = ViewModel
                };
                // Each switch replaces the container's content with a fade and is pushed onto the
                // back stack, so Back returns to the previous fragment.
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.cyclelength_container, _cycleLengthEmptyFragment);
                transaction.SetTransition(AndroidX.Fragment.App.FragmentTransaction.TransitFragmentFade);
                transaction.AddToBackStack(null);
                transaction.Commit();
            }
            else if (_selectedLength.Key == 21 || selectedLength.Key == 41)
            {
                _cycleLengthDaysFragment ??= new CycleLengthDaysFragment()
                {
                    ViewModel = ViewModel
                };
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.cyclelength_container, _cycleLengthDaysFragment);
                transaction.SetTransition(AndroidX.Fragment.App.FragmentTransaction.TransitFragmentFade);
                transaction.AddToBackStack(null);
                transaction.Commit();
            }
            else
            {
                _cycleLengthDontKnowFragment ??= new CycleLengthDontKnowFragment()
                {
                    ViewModel = ViewModel
                };
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.cyclelength_container, _cycleLengthDontKnowFragment);
                transaction.SetTransition(AndroidX.Fragment.App.FragmentTransaction.TransitFragmentFade);
                transaction.AddToBackStack(null);
                transaction.Commit();
            }
        }

        public object BinderInstance { get; set; }
    }
}
