/*
 * Reads the current user and device from the app values store on each access. IsLoggedIn is true
 * whenever a current user exists, and its setter discards assignments.
 */
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Database.Models;

namespace DalveVel.Core.Services.Bluetooth
{
    public class LoginAssistant : ILoginAssistant
    {
        private readonly IAppValues _appValues;

        public LoginAssistant(IAppValues appValues)
        {
            _appValues = appValues;
        }


        public bool IsLoggedIn { get => CurrentUser != null; set { } }

        public UserRecord CurrentUser => _appValues.CurrentUser;

        public DeviceRecord CurrentDevice => _appValues.CurrentDevice;
    }
}
