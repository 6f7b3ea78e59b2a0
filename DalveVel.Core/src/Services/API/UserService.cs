/*
 * Keeps track of the app's current user and its login state. User rows are stored through a
 * UserRecord repository, and the active user is mirrored in the shared IAppValues.CurrentUser.
 * Most checks read that shared CurrentUser, so CreateNewUser or UpdateUser must have set it before
 * a status check such as UserLoggedIn can return true. Logout undoes this: it persists LoggedIn as
 * No, tells other components through the MvvmCross messenger, clears CurrentUser and cancels
 * scheduled notifications.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.Services.Notifications;
using DalveVel.Core.ServiceKit;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;
using System.Threading.Tasks;

namespace DalveVel.Core.Services.API
{
    public class UserService : IUserService
    {
        private readonly IProfileDataProvider _profileDataProvider;
        private readonly IRepository<UserRecord> _userRepository;
        private readonly IAppValues _appValues;
        private readonly IAlertService _alertService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IMvxMessenger _messenger;
        private readonly INotificationService _notificationService;

        public UserService(IRepository<UserRecord> userRepository,
            IProfileDataProvider profileDataProvider,
            IAppValues appValues,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IMvxMessenger messenger,
            INotificationService notificationService)
        {
            _userRepository = userRepository;
            _profileDataProvider = profileDataProvider;
            _appValues = appValues;
            _alertService = alertService;
            _analyticsService = analyticsService;
            _messenger = messenger;
            _notificationService = notificationService;
        }

        public string GetUserId()
        {
            // With no current user this returns the fixed literal id instead of null, so callers
            // such as ProfileSetupStatus still query with a non-null id.
            return _appValues.CurrentUser?.UserId ?? "Stub!";
        }

        public bool ProfileIsSetup()
        {
            return (ProfileSetupStatus() == ProfileSetupStatusEnum.Ok);
        }

        public ProfileSetupStatusEnum ProfileSetupStatus()
        {
            var currentCycle = _profileDataProvider.GetCurrentCycleSetupRecord(GetUserId(), false);
            // Only two outcomes arise here: any cycle setup record gives Ok, and none gives
            // Undefined.
            return (currentCycle == null) ? ProfileSetupStatusEnum.Undefined : ProfileSetupStatusEnum.Ok;
        }

        public bool CreateNewUser(UserRecord userRecord)
        {
            try
            {
                // The row is written before CurrentUser changes. If the write throws, the catch
                // returns false and the previous current user stays in place.
                _userRepository.InsertOrUpdate(userRecord);

                _appValues.CurrentUser = userRecord;

                _appValues.TestDayLastRequest = 0;
                _appValues.FirstTestDayTomorrowLastRequest = 0;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool UpdateUser(UserRecord userRecord)
        {
            try
            {
                // Unlike CreateNewUser, this calls Update rather than InsertOrUpdate and leaves
                // the two request counters untouched.
                _userRepository.Update(userRecord);

                _appValues.CurrentUser = userRecord;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public UserRecord GetUser(string userId)
        {
            return _userRepository.Get(u => u.UserId == userId);
        }

        public bool ReaderIsSetup()
        {
            return _appValues.CurrentDevice != null;
        }

        public bool UserLoggedIn()
        {
            return (_appValues.CurrentUser != null) && (_appValues.CurrentUser.LoggedIn == YesNoEnum.Yes);
        }
        
        public bool UserPasswordBreached()
        {
            // A breached password only counts while the user is also logged in; a logged-out user
            // gives false whatever PasswordBreached holds.
            return _appValues.CurrentUser != null
                   && _appValues.CurrentUser.LoggedIn == YesNoEnum.Yes
                   && _appValues.CurrentUser.PasswordBreached == YesNoEnum.Yes;
        }

        public async Task<bool> Logout()
        {
            var user = _appValues.CurrentUser;

            if (user != null)
            {
                user.LoggedIn = YesNoEnum.No;
                // This write sits outside the try, so an exception from it reaches the caller
                // instead of producing false. Once it succeeds, the stored row stays logged out
                // even if a later step fails.
                _userRepository.RunInTransaction(() => _userRepository.Update(user));

                try
                {
                    // The message carries the user id itself, since CurrentUser is cleared on the
                    // next step.
                    _messenger.Publish(new UserLoggedOutMessage(this)
                                                    {
                                                        UserId = user.UserId
                                                    });

                    _appValues.CurrentUser = null;

                    _appValues.AppSettings.AskWhenCycleNumber = 1;

                    await _notificationService.CancelNotifications();

                    return true;
                }
                catch (Exception ex)
                {
                    _analyticsService.Error(ex);
                    await _alertService.ShowError("Logout failed", "Error", null);
                }
            }

            // Reached both when there is no current user and after a failure has been logged and
            // shown to the user.
            return false;
        }
    }
}
