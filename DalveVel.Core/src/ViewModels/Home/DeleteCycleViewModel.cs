/*
 * Confirms deleting the current cycle and, on OK, carries it out. Prepare records which symptom
 * the first affected day should keep. ReturnTaskResult deletes the cycle setup record and rewrites
 * later symptom records under the shared TransactionLock. It then reports any failure, or else
 * syncs with the cloud and publishes the result. In every case it closes with the chosen result.
 */
using MvvmCross;
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.Helpers;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.Messages;
using DalveVel.Core.Services.API;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Home
{
	public class DeleteCycleViewModel : SymptomParametersViewModel
	{
		private readonly IAlgoService _algorithmService;
		private readonly IDataSyncService _dataSyncService;
		private readonly IMvxMessenger _messenger;
		/// <summary>
		/// Spotting when the incoming symptom is Spotting, otherwise None. It is set in Prepare and
		/// written to the first matching symptom after the delete.
		/// </summary>
		private SymptomRecordTypesEnum _newSymptom;

		public DeleteCycleViewModel(IMvxNavigationService navigationService, 
									IAlertService alertService,
									IAnalyticsService analyticsService,
									IAlgoService algorithmService,
									IMvxMessenger messenger,
									IDataSyncService dataSyncService)
									: base(navigationService,alertService,analyticsService, messenger)
		{
			_algorithmService = algorithmService;
			_dataSyncService = dataSyncService;
			_messenger = messenger;
		}

		public IMvxAsyncCommand<NavigationResultEnum> DeleteCycleCommand => new MvxAsyncCommand<NavigationResultEnum>(c => ReturnTaskResult(NavigationResultEnum.Ok));

		public IMvxAsyncCommand<NavigationResultEnum> DontDeleteCycleCommand => new MvxAsyncCommand<NavigationResultEnum>(c => ReturnTaskResult(NavigationResultEnum.Cancel));

		async Task ReturnTaskResult(NavigationResultEnum result)
		{
			try
			{
				// Cancel skips all database work and goes straight to the close in finally.
				if (result == NavigationResultEnum.Ok)
				{
					var currentCycle = _algorithmService.GetCurrentCycle();

					Exception tryException = null;
					bool success = false;
					// The delete and the symptom rewrite run under the lock shared with other code
					// that locks TransactionLock.Lock. The cloud sync is awaited only after the
					// lock is released, because C# does not allow await inside a lock.
					lock (TransactionLock.Lock)
					{
						try
						{
							_algorithmService.DataProvider.Connection.BeginTransaction();
							// The active-cycle count passed here is read before the delete takes
							// place.
							success = _algorithmService.DataProvider.DeleteCycleSetupRecord(currentCycle, _algorithmService.GetAllActiveCycles().Count);
							_algorithmService.DataProvider.Connection.Commit();
						}
						catch (Exception algoEx)
						{
							tryException = algoEx;
							// A failed delete leaves success false, so the symptom block below
							// only commits, making no changes.
							_algorithmService.DataProvider.Connection.Rollback();
						}

						try
						{
							if (success)
							{
								// If we are here then now look for the day of delete cycle in the DB and change the symptom to what the user has chosen else dont do anything
								var symptomForCurrentCycle = _algorithmService.DataProvider.GetAllSymptomsForUser(UserId).Where(s => s.DayNo >= Date.ConvertDateToDayNumber());

								for (int index = 0; index < symptomForCurrentCycle.Count(); index++)
								{
									var symptomLocal = symptomForCurrentCycle.ElementAt(index);
									if (index == 0)
									{
										// Mean first day of period so update this.
										symptomLocal.SymptomTypeId = (int)_newSymptom;
										_algorithmService.DataProvider.UpdateSymptomRecord(symptomLocal);
									}
									else if (symptomLocal.SymptomTypeId != (int)SymptomRecordTypesEnum.Spotting && symptomLocal.SymptomTypeId != (int)SymptomRecordTypesEnum.Period)
									{
										symptomLocal.SymptomTypeId = (int)SymptomRecordTypesEnum.Period;
										_algorithmService.DataProvider.UpdateSymptomRecord(symptomLocal);
									}
								}
							}
							_algorithmService.DataProvider.Connection.Commit();
						}
						catch (Exception symp)  // Just safety this would not ever reach unless there is an issue in db.
						{
							tryException = symp;
							_algorithmService.DataProvider.Connection.Rollback();
						}
					}
					// An exception from either block is reported to analytics and skips the sync.
					// If both blocks fail, only the later exception is reported.
					if (tryException != null)
					{
						AnalyticsService.Error(tryException);
					}
					else
					{
						var dataSync = await _dataSyncService.SyncDataWithCloudAsync(true);
						// The sync result is published so subscribers to DataSyncRunMessage learn
						// that a sync ran.
						_messenger.Publish<DataSyncRunMessage>(new DataSyncRunMessage(dataSync));
					}
				}
			}
			finally
			{
				// Close sits in finally, so the dialog returns its result even when the sync or
				// the analytics call throws.
				await NavigationService.Close(this, result);
			}
		}

		public string HeadingMessage => "Deleting the first day of your period means deleting your current cycle.";
		public string Message1 => "Please remember to input a new first day of period to start a new cycle.";
		public string Message2 => "Other info (spotting or sex) will be kept.";
		public string OkDeleteCaption => "OK - delete";
		public string DontDeleteCycleCaption => "Please don't delete";

		public override void Prepare(SymptomParameters parameter)
		{
			base.Prepare(parameter);

			// A Spotting symptom stays Spotting; Period or any other symptom becomes None.
			_newSymptom = Symptom == SymptomRecordTypesEnum.Spotting ? SymptomRecordTypesEnum.Spotting : SymptomRecordTypesEnum.None;
		}
	}
}
