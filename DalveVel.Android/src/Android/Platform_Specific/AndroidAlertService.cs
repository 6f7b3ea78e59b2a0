/*
 * Shows dialogs for shared view models: text prompts, one- and multi-button alerts, a busy spinner
 * and fragment popups, all built on the activity MvvmCross reports as on top. The dialog methods
 * create a TaskCompletionSource, queue the UI work on the main thread and return its task, which
 * completes only when a button handler sets a result. Buttons get fixed description tags through
 * SetButtonTags after the dialog is shown, because the button views exist only then. Spinner state
 * is shared between threads and guarded by _spinnerLock together with a request counter.
 */
namespace DalveVel.Android.Platform_Specific;

using System;
using System.Linq;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Fragment.App;
using DalveVel.Android.Helpers;
using DalveVel.Android.Views.Profile;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Fragments;
using AlertDialog = global::Android.App.AlertDialog;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;

public class AndroidAlertService : IAlertService
{
    /// <summary>
    /// The spinner currently on screen, or null; HideBusyIndicator takes it out under the lock and
    /// dismisses it.
    /// </summary>
    private ProgressDialog _loadingSpinner;
    private readonly object _spinnerLock = new object();
    /// <summary>
    /// Bumped by every show and hide; a queued show runs only if no later show or hide has bumped
    /// it since.
    /// </summary>
    private int _spinnerRequest;

    public AndroidAlertService()
    {
    }

    private AlertDialog.Builder GetAlertBuilder(string title)
    {
        var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
        var builder = new AlertDialog.Builder(topActivity.Activity);
        builder.SetTitle(title);

        return builder;
    }

    public Task<string> ShowPrompt(string title, string placeholderCaption, string currentValue = "", string confirmTitle = "OK", string cancelTitle = "", KeyboardTypeEnum keyboardType = KeyboardTypeEnum.Default)
    {
        // The dialog is not cancelable, so the task completes only through one of the two buttons:
        // with the typed text, or with an empty string.
        var tcs = new TaskCompletionSource<string>();
        var uiAction = new Action(() =>
        {
            var builder = this.GetAlertBuilder(title);
            var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            var view = View.Inflate(topActivity.Activity, Resource.Layout.showPopupText, null);
            var messageTextfield = view.FindViewById<EditText>(Resource.Id.message);
            messageTextfield.Text = currentValue;

            // Input type follows the requested keyboard; any value other than the two listed gets
            // sentence capitalisation.
            switch (keyboardType)
            {
                case KeyboardTypeEnum.EmailAddress:
                    messageTextfield.InputType = global::Android.Text.InputTypes.TextVariationEmailAddress;
                    break;

                case KeyboardTypeEnum.PhoneNumber:
                    messageTextfield.InputType = global::Android.Text.InputTypes.TextFlagCapWords;
                    break;

                default:
                    messageTextfield.InputType = global::Android.Text.InputTypes.TextFlagCapSentences;
                    break;
            }

            builder.SetView(view)
            .SetPositiveButton(confirmTitle, (s, e) => tcs.SetResult(messageTextfield.Text))
            .SetNegativeButton(cancelTitle, (sender, e) => tcs.SetResult(string.Empty))
            .SetCancelable(false);

            var ad = builder.Show();
            var okBtn = ad.GetButton((int)DialogButtonType.Positive);
            var negativeBtn = ad.GetButton((int)DialogButtonType.Negative);
            SetButtonTags(okBtn, "button1");
            SetButtonTags(negativeBtn, "button2");
            okBtn.SetTextColor(Color.ParseColor("#009FDF"));
        });
        Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
        return tcs.Task;
    }

    public Task<bool> Show(string title, string caption, string confirmTitle = "OK", string cancelTitle = "", bool cancelButtonAsButton1 = false, bool canceledOnTouchOutside = false)
    {
        var tcs = new TaskCompletionSource<bool>();
        var uiAction = new Action(() =>
        {
            var builder = this.GetAlertBuilder(title);
            builder.SetMessage(caption);

            // An empty confirmTitle or cancelTitle leaves that button out, and the task then
            // depends on the remaining button.
            if (!string.IsNullOrEmpty(confirmTitle))
                builder.SetPositiveButton(confirmTitle, (s, e) => tcs.SetResult(true));
            if (!string.IsNullOrEmpty(cancelTitle))
                builder.SetNegativeButton(cancelTitle, (s, e) => tcs.SetResult(false));

            if (canceledOnTouchOutside)
                builder.SetOnCancelListener(new OnCancelListener(() => tcs.SetResult(false)));

            builder.SetCancelable(false);
            var ad = builder.Show();
            // The dialog is already built, so the builder's wrapper is released here.
            builder.Dispose();
            var okBtn = ad.GetButton((int)DialogButtonType.Positive);
            var negativeBtn = ad.GetButton((int)DialogButtonType.Negative);
            SetButtonTags(okBtn, "button1");
            SetButtonTags(negativeBtn, "button2");
            okBtn.SetTextColor(Color.ParseColor("#009FDF"));
            negativeBtn.SetTextColor(Color.ParseColor("#009FDF"));
            ad.SetCanceledOnTouchOutside(canceledOnTouchOutside);
        });
        Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
        return tcs.Task;
    }

    public async Task<bool> ShowError(string caption, string title = "Error", System.Action completionHandler = null)
    {
        // Waits for the single OK button before running completionHandler, so the handler always
        // follows the dismissal.
        var result = await Show(title, caption, CoreText.CT_Alert_Common_Ok_Button);
        completionHandler?.Invoke();
        return result;
    }

    public Task ShowBusyIndicator(string optionalMessage = "")
    {
        // Make sure we've closed the current busy indicator
        this.HideBusyIndicator();
        int request;
        lock (this._spinnerLock)
        {
            // Worked example: with the counter at 4, the leading HideBusyIndicator makes it 5 and
            // this call takes request 6. A hide before the queued action runs moves it to 7, so
            // the action sees 6 != 7 and shows nothing.
            request = ++this._spinnerRequest;
        }

        var uiAction = new Action(() =>
        {
            // Creating and storing the spinner inside the lock keeps a concurrent hide from
            // missing a spinner that is just being stored.
            lock (this._spinnerLock)
            {
                if (request != this._spinnerRequest)
                    return;
                var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                this._loadingSpinner = new ProgressDialog(topActivity.Activity);
                this._loadingSpinner.SetTitle(optionalMessage);
                this._loadingSpinner.SetCancelable(false);
                this._loadingSpinner.Show();
            }
        });
        Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
        return Task.CompletedTask;
    }

    public Task ShowBusyIndicator(string title, string caption)
    {
        // Make sure we've closed the current busy indicator
        this.HideBusyIndicator();

        // This overload builds the dialog on the calling thread and queues only Show; the
        // null-conditional covers a hide that clears the field before the action runs.
        var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
        this._loadingSpinner = new ProgressDialog(topActivity.Activity);
        this._loadingSpinner.SetTitle(title);
        this._loadingSpinner.SetMessage(caption);
        this._loadingSpinner.SetCancelable(false);

        var uiAction = new Action(() =>
        {
            this._loadingSpinner?.Show();
        });
        Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
        return Task.CompletedTask;
    }

    public void HideBusyIndicator()
    {
        var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
        ProgressDialog spinner;
        // The field is swapped out under the lock and dismissed outside it, so one spinner is
        // dismissed at most once by this method.
        lock (this._spinnerLock)
        {
            this._spinnerRequest++;
            spinner = this._loadingSpinner;
            this._loadingSpinner = null;
        }
        if (spinner != null)
        {
            spinner.Dismiss();
        }
    }

    public Task<int> Show(string title, string caption, string[] confirmTitles = null, string cancelTitle = "")
    {
        var tcs = new TaskCompletionSource<int>();
        var uiAction = new Action(() =>
        {
            var builder = this.GetAlertBuilder(title);
            builder.SetMessage(caption).SetCancelable(false);

            // confirmTitles must be non-null here. Index 0 goes to the neutral slot, 1 to negative
            // and 2 to positive, and a tap returns that index; empty titles and indexes above 2
            // get no button. Duplicate titles all get the first match's index from IndexOf.
            foreach (var cb in confirmTitles)
            {
                int index = confirmTitles.ToList().IndexOf(cb);
                if (index == 2 && !string.IsNullOrEmpty(cb))
                    builder.SetPositiveButton(cb, (s, e) => tcs.SetResult(index));
                if (index == 0 && !string.IsNullOrEmpty(cb))
                    builder.SetNeutralButton(cb, (s, e) => tcs.SetResult(index));
                if (index == 1 && !string.IsNullOrEmpty(cb))
                    builder.SetNegativeButton(cb, (s, e) => tcs.SetResult(index));
            }

            // A cancelTitle takes the negative slot, replacing any index-1 button, and returns
            // confirmTitles.Length, for example 2 for two titles.
            if (!string.IsNullOrEmpty(cancelTitle))
                builder.SetNegativeButton(cancelTitle, (s, e) => tcs.SetResult(confirmTitles.Length));

            var ad = builder.Show();
            var okBtn = ad.GetButton((int)DialogButtonType.Positive);
            var negativeBtn = ad.GetButton((int)DialogButtonType.Negative);
            var neutralBtn = ad.GetButton((int)DialogButtonType.Neutral);

            // Tags depend on the title count: for three titles, positive, negative and neutral
            // become button1 to button3; for two, negative then neutral; for one, neutral only.
            if (confirmTitles.Length == 3)
            {
                SetButtonTags(okBtn, "button1");
                SetButtonTags(negativeBtn, "button2");
                SetButtonTags(neutralBtn, "button3");
            }
            else if (confirmTitles.Length == 2)
            {
                SetButtonTags(negativeBtn, "button1");
                SetButtonTags(neutralBtn, "button2");
            }
            else if (confirmTitles.Length == 1)
            {
                SetButtonTags(neutralBtn, "button1");
            }
        });
        Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
        return tcs.Task;
    }

    private static void SetButtonTags(Button button, string description)
    {
        // AlertDialog.GetButton gives null for a slot with no button, so null is skipped.
        if (button != null)
        {
            button.ContentDescription = description;
            button.Hint = description;
            button.Tag = new Java.Lang.String(description);
        }
    }

    public void ShowPopupFragment(MvxDialogFragment popupViewModel)
    {
        var fragment = popupViewModel;
        // The top activity must be a FragmentActivity; otherwise the as-cast yields null and
        // reading SupportFragmentManager throws.
        var manager = (Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as FragmentActivity).SupportFragmentManager;
        // The fragment serves as its own DataContext.
        fragment.DataContext = popupViewModel;
        fragment.Show(manager, "popupDialog");
    }

    public void ShowDeleteWarningPopup()
    {
        // Uses a fresh service instance rather than this one; the popup shown is
        // AddDataReadMorePopupFragment.
        var alertService = new AndroidAlertService();
        alertService.ShowPopupFragment(new AddDataReadMorePopupFragment());
    }
}
