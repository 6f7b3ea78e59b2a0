/*
 * Per-user cycle preferences row; the unique UserId keeps at most one row per user, and UseDefault
 * is an int flag.
 */
using DalveVel.Core.Services.API;
using SQLite.Net.Attributes;
using UMS;

namespace DalveVel.Core.Models
{
  public class NewCyclePreferences : Entity
  {
    public NewCyclePreferences()
    {
    }

    public int CycleLength { get; set; }

    public int UseDefault { get; set; }

    [Unique]
    public string UserId { get; set; }
  }
}
