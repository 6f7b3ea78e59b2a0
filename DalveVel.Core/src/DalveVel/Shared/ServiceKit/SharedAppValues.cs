using System;
using System.Collections.Generic;
using System.Linq;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using MvvmCross;
using Newtonsoft.Json;

namespace DalveVel.Shared.ServiceKit
{
    /// <summary>
    /// IAppValues shared by the platforms. The database key and the settings live in secure
    /// storage, the current user and device in the user database; everything is fetched on first
    /// use, so this can be built before the database and the other services exist.
    /// </summary>
    public abstract class SharedAppValues : IAppValues
    {
        private const int DbKeyLength = 32;
        private const string UserManagementName = "UserManagement";
        private const string DataManagementName = "Datasync";
        private const string XamarinUpgradeName = "XamarinUpgrade";

        private UserRecord _currentUser;
        private bool _currentUserLoaded;
        private string _dbKey;
        private IEnvironment _environment;
        private ServiceValues _userManagementService;
        private ApplicationValues _application;
        private AppSettingsData _appSettings;
        private List<DayRecord> _testReminderDayRecords;
        private TestReminderRecord _notificationRecord;

        protected abstract Guid GetAccessId();

        protected abstract Guid GetSecretKey();

        public abstract ApplicationValues LoadApplication();

        public abstract string ApplicationName { get; }

        public abstract UMS.Phone GetPhoneDetails();

        public abstract bool ShowRatingsPrompt { get; }

        public string AppName => ApplicationName;

        private static ISecureDataService SecureData => Mvx.IoCProvider.Resolve<ISecureDataService>();

        /// <summary>
        /// The user still logged in from an earlier run is read once, as soon as the user database
        /// is there; after that only the setter changes it.
        /// </summary>
        public UserRecord CurrentUser
        {
            get
            {
                if (!_currentUserLoaded && Mvx.IoCProvider.CanResolve<IRepository<UserRecord>>())
                {
                    _currentUserLoaded = true;
                    _currentUser = Mvx.IoCProvider.Resolve<IRepository<UserRecord>>().Get(u => u.LoggedIn == YesNoEnum.Yes);
                }
                return _currentUser;
            }
            set
            {
                _currentUser = value;
                _currentUserLoaded = true;
            }
        }

        /// <summary>
        /// The current user's active holder, read from the database on every get.
        /// </summary>
        public DeviceRecord CurrentDevice
        {
            get
            {
                var userId = CurrentUser?.UserId;
                if (userId == null || !Mvx.IoCProvider.CanResolve<IRepository<DeviceRecord>>())
                {
                    return null;
                }
                return Mvx.IoCProvider.Resolve<IRepository<DeviceRecord>>().Get(d => d.UserId == userId && d.IsActive && !d.IsDeleted);
            }
        }

        /// <summary>
        /// Made once on first use and kept in secure storage, so the encrypted databases open
        /// with the same key on every run.
        /// </summary>
        public string DbKey
        {
            get
            {
                if (_dbKey == null)
                {
                    var secureData = SecureData;
                    var key = secureData.Get(Constants.DbPasswordKey);
                    if (string.IsNullOrEmpty(key))
                    {
                        key = Mvx.IoCProvider.Resolve<IRandomKeyGenerator>().GenerateKey(DbKeyLength);
                        secureData.Set(Constants.DbPasswordKey, key);
                    }
                    _dbKey = key;
                }
                return _dbKey;
            }
        }

        public IEnvironment Environment
        {
            get => _environment ?? (_environment = Mvx.IoCProvider.Resolve<IEnvironment>());
            set => _environment = value;
        }

        public ServiceValues UserManagementService
        {
            get => _userManagementService ?? (_userManagementService = EnvironmentService(UserManagementName));
            set => _userManagementService = value;
        }

        /// <summary>
        /// The data service the account server gave the current user at login; without one, the
        /// environment's server.
        /// </summary>
        public ServiceValues DataManagementService
        {
            get
            {
                var userId = CurrentUser?.UserId;
                if (userId != null && Mvx.IoCProvider.CanResolve<IRegionalServices>())
                {
                    var service = Mvx.IoCProvider.Resolve<IRegionalServices>().GetServiceForUser(userId, DataManagementName);
                    if (!string.IsNullOrEmpty(service?.Url))
                    {
                        return new ServiceValues(service.Name, service.Region, service.Url);
                    }
                }
                return EnvironmentService(DataManagementName);
            }
        }

        public ServiceValues XamarinUpgradeService => EnvironmentService(XamarinUpgradeName);

        private ServiceValues EnvironmentService(string name)
        {
            return new ServiceValues(name, Environment.ApiRegion, Environment.BaseUrl);
        }

        public ApplicationValues Application
        {
            get => _application ?? (_application = LoadApplication());
            set => _application = value;
        }

        public HostValues Host { get; set; }

        public bool ShouldShowNeedHolderPrompt
        {
            get => AppSettings.ShouldShowNeedHolderPrompt;
            set => AppSettings.ShouldShowNeedHolderPrompt = value;
        }

        public bool ShouldShowBluetoothPrompt
        {
            get => AppSettings.ShouldShowBluetoothPrompt;
            set => AppSettings.ShouldShowBluetoothPrompt = value;
        }

        public AppSettingsData AppSettings
        {
            get
            {
                if (_appSettings == null)
                {
                    var json = SecureData.Get(Constants.AppSettingsKey);
                    _appSettings = string.IsNullOrEmpty(json) ? new AppSettingsData() : JsonConvert.DeserializeObject<AppSettingsData>(json);
                }
                return _appSettings;
            }
            set => _appSettings = value;
        }

        public IEnumerable<DayRecord> TestReminderDayRecords
        {
            set => _testReminderDayRecords = value?.ToList();
        }

        public TestReminderRecord NotificationRecord
        {
            set => _notificationRecord = value;
        }

        public int TestDayLastRequest
        {
            get => AppSettings.TestDayLastRequest;
            set => AppSettings.TestDayLastRequest = value;
        }

        public int FirstTestDayTomorrowLastRequest
        {
            get => AppSettings.TestDayTomorrowLastRequest;
            set => AppSettings.TestDayTomorrowLastRequest = value;
        }

        /// <summary>
        /// No pins: connections rely on the platform's certificate checks.
        /// </summary>
        public PinnedCertificate[] PinnedCertificates => new PinnedCertificate[0];

        /// <summary>
        /// Writes the settings, and the reminder days and settings when they were set, to secure
        /// storage, where the boot receiver finds the reminders.
        /// </summary>
        public void SaveChanges()
        {
            var secureData = SecureData;
            secureData.Set(Constants.AppSettingsKey, JsonConvert.SerializeObject(AppSettings));
            if (_testReminderDayRecords != null)
            {
                secureData.Set(Constants.TestReminderKey, JsonConvert.SerializeObject(_testReminderDayRecords));
            }
            if (_notificationRecord != null)
            {
                secureData.Set(Constants.NotificationRecordKey, JsonConvert.SerializeObject(_notificationRecord));
            }
        }
    }
}
