/*
 * Abstract base for screens that are opened with SymptomParameters and return a
 * NavigationResultEnum. Prepare copies the date, symptom and user id into protected properties for
 * subclasses and sets App.SelectedDate to that date. SaveStateToBundle and ReloadFromBundle carry
 * the same three values as JSON across state restoration.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace DalveVel.Core.ViewModels.Home
{
    public abstract class SymptomParametersViewModel : BaseViewModel, IMvxViewModel<SymptomParameters, NavigationResultEnum>
    {
        public SymptomParametersViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        /// <summary>
        /// Set from outside. When the view finishes, a source that is still pending is cancelled,
        /// so anything awaiting its Task is released with a cancellation.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        protected DateTime Date { get; set; }
        protected SymptomRecordTypesEnum Symptom { get; set; }
        protected string UserId { get; set; }

        public virtual void Prepare(SymptomParameters parameter)
        {
            Date = parameter.Date;
            Symptom = parameter.Symptom;
            UserId = parameter.UserId;

            App.SelectedDate = Date;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancellation happens only when the view is finishing; a destroy with viewFinishing
            // false leaves the source pending.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();

            base.ViewDestroy(viewFinishing);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // The key uses the runtime type name, so a subclass named FooViewModel stores its
            // values under FooViewModelParameters and each subclass keeps its own entry.
            bundle.Data[GetType().Name + "Parameters"] = JsonConvert.SerializeObject(new SymptomParameters()
            {
                Date = Date,
                Symptom = Symptom,
                UserId = UserId,
            });
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Reads the key written by SaveStateToBundle, so state must have been saved by the
            // same runtime type or the lookup finds no entry.
            var queryResult = JsonConvert.DeserializeObject<SymptomParameters>(state.Data[GetType().Name + "Parameters"]);
            Date = queryResult.Date;
            Symptom = queryResult.Symptom;
            UserId = queryResult.UserId;
        }
    }
}
