/*
 * Creates, updates and looks up per-user ServiceRecord entries, either one by service name or as a
 * full list.
 */
using DalveVel.Core.Models;
using System.Collections.Generic;

namespace DalveVel.Core.Services.API
{
	public interface IRegionalServices
	{
    bool CreateService(ServiceRecord serviceRecord);
    bool UpdateService(ServiceRecord serviceRecord);
    ServiceRecord GetServiceForUser(string userId, string serviceName);
    List<ServiceRecord> GetServicesForUser(string userid);
  }
}
