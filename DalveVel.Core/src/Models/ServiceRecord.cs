/*
 * Per-user service endpoint row holding a name, region and URL, built either from separate values
 * or copied from a UMS.Service. UserId carries no unique constraint here, so one user may have
 * several rows.
 */
using DMS;
using SQLite.Net.Attributes;
using UMS;

namespace DalveVel.Core.Models
{
  public class ServiceRecord : Entity
  {
    public ServiceRecord()
    {
    }

    public ServiceRecord(string name, string region, string url, string userId)
    {
      Name = name;
      Region = region;
      Url = url;
      UserId = userId;
    }

    /// <summary>
    /// Copies name, region and URL from the UMS service, tagging them with the user id.
    /// </summary>
    public ServiceRecord(UMS.Service service, string userId)
    {
      Name = service.Name;
      Region = service.Region;
      Url = service.Url;
      UserId = userId;
    }

    public string Name { get; set; }

    public string Region { get; set; }

    public string Url { get; set; }

    public string UserId { get; set; }

  }
}
