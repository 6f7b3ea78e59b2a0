/*
 * Gives Bluetooth code the login flag and the current user and device. Only the flag is settable.
 */
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.Models;

namespace DalveVel.Core.Services.Bluetooth
{
  public interface ILoginAssistant
  {
    bool IsLoggedIn { get; set; }
    UserRecord CurrentUser { get; }
    DeviceRecord CurrentDevice { get; }
  }
}
