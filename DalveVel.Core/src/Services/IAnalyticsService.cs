/*
 * Analytics contract: start, set a user, log metrics or diagnostics with optional string
 * properties, and report exceptions.
 */
using System;
using System.Collections.Generic;

namespace DalveVel.Core.Services
{
    public interface IAnalyticsService
    {
        void Start();
        void SetUser(string userId);
        void Log(string metric, Dictionary<string, string> properties = null);
        void LogDiagnostics(string metric, Dictionary<string, string> properties = null);
        void Error(Exception exception);
    }
}
