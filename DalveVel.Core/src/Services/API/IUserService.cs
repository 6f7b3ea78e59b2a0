/*
 * Reports the current user's state, such as login and setup progress. Also creates, updates,
 * fetches and logs out users. Only Logout is asynchronous.
 */
using System.Threading.Tasks;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.Models;

namespace DalveVel.Core.Services.API
{
	public interface IUserService
	{
		string GetUserId();
		bool ReaderIsSetup();
		bool ProfileIsSetup();
		bool UserLoggedIn();
		bool UserPasswordBreached();
		ProfileSetupStatusEnum ProfileSetupStatus();
		bool CreateNewUser(UserRecord userRecord);
		bool UpdateUser(UserRecord userRecord);
		UserRecord GetUser(string userId);
		Task<bool> Logout();
	}
}
