/*
 * SQLite row remembering a device name per user; the unique UserId allows at most one row per
 * user.
 */
using DalveVel.Core.Services.Algorithm;
using SQLite.Net.Attributes;
using UMS;

namespace DalveVel.Core.Models
{
  public class AttemptedConnections : Entity
  {
    public AttemptedConnections()
    {
    }

    [Unique]
    public string UserId { get; set; }
    public string DeviceName { get; set; }

  }
}
