/*
 * Sends analytics events and handled errors to App Center. Start, SetUser, Log and Error each
 * return early when the environment has no AppCenterId. SetUser keeps the id so that later events
 * carry it.
 */
using System;
using System.Collections.Generic;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace DalveVel.Android.Platform_Specific;

public class AndroidAnalyticsService : IAnalyticsService
{
    private readonly IEnvironment _environment;
    private string _currentUserId;

    public AndroidAnalyticsService(IEnvironment environment)
    {
        _environment = environment;
    }

    public void Start()
    {
        if (_environment.AppCenterId == null)
        {
            return;
        }
        AppCenter.Start(_environment.AppCenterId, typeof(Analytics),
            typeof(Crashes));
    }

    public void SetUser(string userId)
    {
        if (_environment.AppCenterId == null)
        {
            return;
        }
        AppCenter.SetUserId(userId);
        _currentUserId = userId;
    }

    public void Log(string metric, Dictionary<string, string> properties = null)
    {
        if (_environment.AppCenterId == null)
        {
            return;
        }
        // With a user set, the id is added under "CurrentUserId". A caller's dictionary is
        // modified in place, and a null one is replaced by a new dictionary.
        if (!string.IsNullOrWhiteSpace(_currentUserId))
        {
            properties ??= new Dictionary<string, string>();
            properties["CurrentUserId"] = _currentUserId;
        }

        Analytics.TrackEvent(metric, properties);
    }

    public void LogDiagnostics(string metric, Dictionary<string, string> properties = null)
    {
    }

    public void Error(Exception exception)
    {
        if (_environment.AppCenterId == null)
        {
            return;
        }
        // Any failure from the error reporter is swallowed, so logging an error never throws.
        try
        {
            Crashes.TrackError(exception);
        }
        catch
        {
            // Ignored
        }
    }
}
