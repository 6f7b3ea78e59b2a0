/*
 * Abstract base for screens that ask for a cycle length. Prepare fills CycleLengths with 22
 * entries: key 21 ("or less"), keys 22 to 40 as day counts, key 41 ("or more") and key 0 ("don't
 * know"). Assigning SelectedLength runs SetSelectedLength, which sets CanExecuteNext and the
 * caption. For keys 21 and 41 the view also supplies an exact Days value, which DaysCheckTask
 * validates, possibly prompting and running NextCommand itself. For key 0 the user picks wait or
 * default instead. Subclasses supply NextTask.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Linq;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Models;
using Xamarin.Essentials;
using DalveVel.Core.Styling;
using DalveVel.Core.Localisation;
using DalveVel.Core.Helpers;

namespace DalveVel.Core.ViewModels.Profile
{
    public abstract class BaseCycleLengthViewModel : BaseViewModel
    {
        /// <summary>
        /// Sentinel meaning nothing is picked yet. BeginLengthSelection compares against it, and
        /// its empty text makes SetSelectedLength return right after notifying.
        /// </summary>
        public static KeyValuePair<int, string> NullLength = new KeyValuePair<int, string>(-99, "");
        public List<KeyValuePair<int, string>> CycleLengths { get; set; } = new List<KeyValuePair<int, string>>();

        VisualStateEnum _state;
        string _unusualLengthCaption;
        int _days;
        bool _useWait;
        bool _useDefault;
        bool _canExecuteNext;
        /// <summary>
        /// Set while DaysCheckTask shows its alert, so a repeated check during the alert does not
        /// open a second one.
        /// </summary>
        bool _validatingCycleLength;

        public BaseCycleLengthViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) 
        : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        /// <summary>
        /// Executed by NextCommand, including when DaysCheckTask runs that command after the user
        /// accepts an out-of-range value.
        /// </summary>
        protected abstract System.Threading.Tasks.Task NextTask();

        private async System.Threading.Tasks.Task ShowHelpTask()
        {
            await AlertService.Show(CoreText.CT_Alert_CycleLength_Title, CoreText.CT_Alert_CycleLength_Caption, CoreText.CT_Alert_Common_Ok_Button).ConfigureAwait(false);
        }

        /// <summary>
        /// Requires Prepare to have filled CycleLengths, since First throws on an empty list.
        /// </summary>
        protected void BeginLengthSelection()
        {
            State = VisualStateEnum.Correct;

            IsSelecting = true;

            // If no previous selection, make selection to first, then use this..
            if(SelectedLength.Equals(NullLength))
            {
                // CurrentSelectedLength is recorded before SelectedLength changes, because
                // assigning SelectedLength runs SetSelectedLength.
                CurrentSelectedLength = NullLength;
                // don't set navigation too early, we need current value..
                SelectedLength = CycleLengths.First();
            }
            else
                CurrentSelectedLength = SelectedLength;  // save current.
        }

        /// <summary>
        /// Wait and default are mutually exclusive. Choosing either one enables Next.
        /// </summary>
        protected void SelectUseWait()
        {
            UseWait = true;

            UseDefault = !UseWait;

            CanExecuteNext = true;
        }

        protected void SelectUseDefault()
        {
            UseDefault = true;

            UseWait = !UseDefault;

            CanExecuteNext = true;
        }

        KeyValuePair<int, string> _selectedLength = NullLength;
      
        /// <summary>
		/// Sets the selected length by evaluating it.
		/// </summary>
		private void SetSelectedLength(KeyValuePair<int, string> selected)
        {
            // The field and the notification are updated before any check, so bindings see every
            // assignment, including NullLength, which stops at the early return.
            _selectedLength = selected;
            RaisePropertyChanged(() => SelectedLength);

            // Still bound to this..
            if (string.IsNullOrEmpty(_selectedLength.Value))
                return;

            // If we've had use wait or use default, then we don't care..
            if (!UseDefault && !UseWait)
                CanExecuteNext = false;
            
            //─────────────────────────────────────────────
            // Check 
            //─────────────────────────────────────────────
            if (_selectedLength.Key == 21)
            {
                // Next is enabled only if Days already lies between 6 and 21. For example, Days 15
                // enables it, while Days 30 leaves Next as set above until DaysCheckTask runs.
                UnusualLengthCaption = CoreText.CT_CycleLength21_21OrLess_Description_Label;
                UseWait = false;
                UseDefault = false;

                if (Days <= 21 && Days >= 6)
                    CanExecuteNext = true;
            }
            else if (_selectedLength.Key == 41)
            {
                // Mirrors the key-21 case: Days 45 enables Next, while Days 30 leaves it for
                // DaysCheckTask.
                UnusualLengthCaption = CoreText.CT_CycleLength41_41OrMore__Desciption_Label;
                UseWait = false;
                UseDefault = false;

                if (Days >= 41)
                    CanExecuteNext = true;
            }
            else if (_selectedLength.Key.IsBetween(22, 40))
            {
                // Keys passing IsBetween(22, 40) are exact lengths that need no Days input, so
                // Next is enabled at once.
                UseWait = false;
                UseDefault = false;
                CanExecuteNext = true;
            }
            else
            {
                // Key 0 from Prepare lands here. Days is cleared, and SelectUseWait or
                // SelectUseDefault then enables Next.
                UseWait = false;
                UseDefault = false;
                Days = 0;
            }
        }

        protected async System.Threading.Tasks.Task DaysCheckTask()
        {
            // Five days or fewer always disables Next, whatever the selected key.
            if (Days <= 5)
            {
                CanExecuteNext = false;
                return;
            }
            //─────────────────────────────────────────────
            // Check 
            //─────────────────────────────────────────────
            if (SelectedLength.Key == 21)
            {
                // For example, with Days 25, Next is disabled and the alert offers a button with
                // 25 substituted for [xx], beside a try-again button.
                CanExecuteNext = Days <= 21;
                
                // Inform we don't think valid..
                if (Days > 21 && !_validatingCycleLength)
                {
                    // The flag is set before awaiting the alert and cleared after it, so only one
                    // such alert is open at a time.
                    _validatingCycleLength = true;

                    var buttons = CoreText.CT_Alert_Under21Days_Use_Button.Replace("[xx]", Days.ToString());

                    var result = await AlertService.Show("", CoreText.CT_Alert_Under21Days_Caption, new string[] { buttons, CoreText.CT_Alert_Common_TryAgain_Button }, "");

                    _validatingCycleLength = false;

                    // Index 0 is the first button, the one accepting the typed value. NextCommand
                    // is built without a can-execute check, so NextTask runs even though
                    // CanExecuteNext is false.
                    if (result == 0)
                    {
                        await NextCommand.ExecuteAsync();
                    }
                }
            }
            //─────────────────────────────────────────────
            // Check 
            //─────────────────────────────────────────────
            if(SelectedLength.Key == 41)
            {
                // Same flow as the key-21 check, but Days below 41 triggers the alert. Days of 5
                // or fewer never get here because of the early return.
                CanExecuteNext = Days >= 41;

                // Inform we don't think valid..
                if (Days < 41 && !_validatingCycleLength)
                {
                    _validatingCycleLength = true;

                    var buttons = CoreText.CT_Alert_Over41Days_Use_Button.Replace("[xx]", Days.ToString());

                    var result = await AlertService.Show("", CoreText.CT_Alert_Over41Days_Caption, new string[] { buttons, CoreText.CT_Alert_Common_TryAgain_Button }, "");

                    _validatingCycleLength = false;

                    if (result == 0)
                    {
                        await NextCommand.ExecuteAsync();
                    }
                }
            }
        }
        /// <summary>
        /// Holds the selection in effect when BeginLengthSelection started, or NullLength if there
        /// was none.
        /// </summary>
        public KeyValuePair<int, string> CurrentSelectedLength { get; set; }
        public VisualStateEnum State { set => SetProperty(ref _state, value); get => _state; }
        public KeyValuePair<int, string> SelectedLength { set => SetSelectedLength(value); get => _selectedLength; }

        public string CycleLength { get; set; }
        /// <summary>
        /// CycleLength and IsSelecting are plain auto-properties and raise no change notification.
        /// </summary>
        public bool IsSelecting { get; set; }
        public string UnusualLengthCaption { get => _unusualLengthCaption; set => SetProperty(ref _unusualLengthCaption, value); }
        public int Days { get => _days; set => SetProperty(ref _days, value); }
        /// <summary>
        /// Both colour properties depend on UseWait and UseDefault, so each setter notifies both
        /// colours.
        /// </summary>
        public bool UseWait { get => _useWait; set { SetProperty(ref _useWait, value); RaisePropertyChanged(() => WaitBackgroundColor); RaisePropertyChanged(() => DefaultBackgroundColor); } }
        public bool UseDefault { get => _useDefault; set { SetProperty(ref _useDefault, value); RaisePropertyChanged(() => DefaultBackgroundColor); RaisePropertyChanged(() => WaitBackgroundColor); } }
        public bool CanExecuteNext { get => _canExecuteNext; set => SetProperty(ref _canExecuteNext, value); }

        /// <summary>
        /// These properties build a new command on every read.
        /// </summary>
        public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(NextTask);
        public IMvxCommand BeginLengthSelectionCommand => new MvxCommand(BeginLengthSelection);
        public IMvxAsyncCommand DaysCheckCommand => new MvxAsyncCommand(DaysCheckTask);
        public IMvxCommand SelectUseWaitCommand => new MvxCommand(SelectUseWait);
        public IMvxCommand SelectUseDefaultCommand => new MvxCommand(SelectUseDefault);

        public IMvxAsyncCommand ShowHelpCommand => new MvxAsyncCommand(ShowHelpTask);

        public virtual string CycleLength_Title => CoreText.CT_CycleLength_Title;
        /// <summary>
        /// Returns the resource key name as a literal string, not localised text.
        /// </summary>
        public virtual string CycleLength_Tile_Identifier => "CT_CycleLength_Title";
        public virtual string CycleLength_WelcomeMessage => CoreText.CT_CycleLength_WelcomeMessage_Label;
        public virtual string CycleLength_Button => CoreText.CT_CycleLength_Button;
        public virtual string CycleLength_Placeholder => CoreText.CT_CycleLength_CycleLength_Label;
        public virtual string CycleLength_DontKnow => CoreText.CT_CycleLengthDontKnow_DontKnow_Description_Label;
        public virtual string CycleLength_Wait => CoreText.CT_CycleLengthDontKnow_Wait_Button;
        public virtual string CycleLength_UseDefault => CoreText.CT_CycleLengthDontKnow_UseDefault_Button;

        /// <summary>
        /// Gray when wait is not chosen, ActiveIcons when it is, both passed through
        /// MultiplyAlpha(0.2f). DefaultBackgroundColor follows the same rule for UseDefault.
        /// </summary>
        public Color WaitBackgroundColor
        {
            get
            {
                if (!UseWait)
                {
                    return Color.Gray.MultiplyAlpha(0.2f);
                }
                else
                {
                    return Colors.ActiveIcons.MultiplyAlpha(0.2f);
                }
            }
        }

        public Color DefaultBackgroundColor
        {
            get
            {
                if (!UseDefault)
                {
                    return Color.Gray.MultiplyAlpha(0.2f);
                }
                else
                {
                    return Colors.ActiveIcons.MultiplyAlpha(0.2f);
                }
            }
        }

        public override void Prepare()
        {
            base.Prepare();

            // Create cycle length options..
            CycleLengths.Add(new KeyValuePair<int, string>(21, CoreText.CT_CycleLength21_21OrLess_Label));

            // The loop stops before 41, adding keys 22 to 40 (19 entries) between the two
            // open-ended options.
            for (int i = 22; i < 41; i++)
                CycleLengths.Add(new KeyValuePair<int, string>(i, $"{i} {CoreText.CT_CycleLength41_Days_Label}"));

            CycleLengths.Add(new KeyValuePair<int, string>(41, CoreText.CT_CycleLength41_41OrMore_Label));
            CycleLengths.Add(new KeyValuePair<int, string>(0, CoreText.CT_CycleLengthDontKnow_DontKnow_Label));
        }
    }
}
