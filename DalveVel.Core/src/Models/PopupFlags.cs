/*
 * Per-user SQLite row of int flags recording which popups have been shown; the unique UserId keeps
 * at most one row per user.
 */
using DalveVel.Core.Services.Algorithm;
using DMS.Models;
using SQLite.Net.Attributes;
using UMS;

namespace DalveVel.Core.Models
{
  public class PopupFlags : Entity
  {
    public PopupFlags()
    {
    }

    public int NotificationsOffPopupShown { get; set; }

    public int NotificationsOnPopupShown { get; set; }

    public int ReminderPopupShown { get; set; }

    [Unique]
    public string UserId { get; set; }

  }
}
