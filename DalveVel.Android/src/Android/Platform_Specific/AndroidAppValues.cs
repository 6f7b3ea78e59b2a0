/*
 * Supplies Android device and app details to the shared app-values base: package build number,
 * locale, app name, phone make and model, and the UTC offset. Values are read from the application
 * context's package info and the Android build properties each time a method is called.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Shared.ServiceKit;
using Java.Util;
using TimeZone = System.TimeZone;

namespace DalveVel.Android.Platform_Specific;

public class AndroidAppValues : SharedAppValues
{
    protected AndroidAppValues(IRepository<DeviceRecord> deviceRepositiory)
    {
    }

    public AndroidAppValues()
    {
    }

    public int GetBuildNumber()
    {
        var context = global::Android.App.Application.Context;

        var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
        // VersionCode from the installed package info, cast to int.
        return (int)info.VersionCode;
    }

    protected override Guid GetAccessId()
    {
        return new Guid("00000000-0000-0000-0000-000000000000");
    }

    protected override Guid GetSecretKey()
    {
        return new Guid("00000000-0000-0000-0000-000000000000");
    }

    public override ApplicationValues LoadApplication()
    {
        // Locale.Default gives two forms: language-country such as "en-GB", and its ToString form
        // such as "en_GB".
        var locale = Locale.Default.Language + "-" + Locale.Default.Country;
        var lang = Locale.Default.ToString();
        return new ApplicationValues(ApplicationName, "1.0.0.0", "1.0.0.0", locale, lang, GetAccessId(), GetSecretKey());
    }

    public override string ApplicationName
    {
        get
        {
            return "DalveVel.Android";
        }
    }


    public override UMS.Phone GetPhoneDetails()
    {
        var context = global::Android.App.Application.Context;
        var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);

        // Any exception while filling the fields gives a record with only Make, Model and
        // OSVersion set, each to "Unknown".
        try
        {
            return new UMS.Phone
            {
                Make = global::Android.OS.Build.Manufacturer,
                Model = global::Android.OS.Build.Model,
                OSVersion = global::Android.OS.Build.VERSION.Release,
                AppVersion = GetBuildNumber(),
                AppVersionNumber = info.VersionName,
                TimeZoneOffset = GetTimeZoneOffSet()
            };
        }
        catch (Exception ex)
        {
            return new UMS.Phone
            {
                Make = "Unknown",
                Model = "Unknown",
                OSVersion = "Unknown"
            };
        }
    }

    private string GetTimeZoneOffSet()
    {
        var dtOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        // TimeSpan's hh:mm format carries no sign, so the sign is added by hand: +1 hour gives
        // "+01:00" and −5.5 hours gives "-05:30".
        if (dtOffset.TotalHours >= 0)
        {
            return "+" + dtOffset.ToString(@"hh\:mm");
        }
        return "-" + dtOffset.ToString(@"hh\:mm");
    }

    public override bool ShowRatingsPrompt
    {
        // The ratings prompt is switched off on this platform.
        get { return false; }
    }
}
