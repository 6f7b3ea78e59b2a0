/*
 * Loads the symptom record matching the current user's id from the repository once, in the
 * constructor, and keeps its UTC date and symptom type id as strings. Later repository changes are
 * not picked up.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;

namespace DalveVel.Core.ViewModels.Db
{
    public class DbViewModel : BaseViewModel
    {
        IRepository<SymptomRecord> _symptomRepository;
        private string _symptomRecord, _symptomRecordType;

        /// <summary>
        /// Reads the current user's symptom record once at construction and exposes its UTC date
        /// and type id as strings.
        /// </summary>
        public DbViewModel(IRepository<SymptomRecord> symptomRepository, IAppValues appValues)
        {
			_symptomRepository = symptomRepository;
			// The filter compares each record's UserId with the current user's id.
			var data = _symptomRepository.Get(s => s.UserId == appValues.CurrentUser.UserId);
            SymptomRecord = data.UtcDate.ToString();
            SymptomRecordType = data.SymptomTypeId.ToString();
        }


        /// <summary>
        /// Both setters only assign the backing field and raise no change notification.
        /// </summary>
        public string SymptomRecord
		{
			get { return _symptomRecord; }
			set {
				_symptomRecord = value;
			}
		}
        public string SymptomRecordType
        {
            get { return _symptomRecordType; }
            set
            {
                _symptomRecordType = value;
            }
        }
    }
}
