using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Xunit;

namespace DalveVel.Tests
{
    // Every screen of the app, shown as the app shows it (navigation service, Android presenter, the phone starting
    // the activity): its layout inflates and every control the view looks up is there and of the type it expects.
    [Collection(nameof(Phone))]
    public class ViewsTests
    {
        static readonly Assembly AppAssembly = typeof(DalveVel.Android.SplashScreen).Assembly;

        public static IEnumerable<object[]> Activities() => AppAssembly.GetTypes()
            .Where(t => !t.IsAbstract && typeof(MvxActivity).IsAssignableFrom(t)).Select(t => new object[] { t.Name });

        [Theory]
        [MemberData(nameof(Activities))]
        public void ActivityInflatesEveryControlItLooksUp(string name)
        {
            var activityType = AppAssembly.GetTypes().Single(t => t.Name == name && typeof(MvxActivity).IsAssignableFrom(t));
            StartApp();
            // The view model the views container shows in this activity; navigated to as the app does, with a parameter where it takes one.
            var views = Mvx.IoCProvider.Resolve<IMvxViewsContainer>();
            var viewModelType = typeof(App).Assembly.GetTypes()
                .First(t => !t.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(t) && views.GetViewType(t) == activityType);
            var parameterType = viewModelType.GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxViewModel<>))?.GetGenericArguments()[0];
            var resumed = new List<Activity>();
            EventHandler<ActivityStateEventArgs> record = (s, e) => { if (e.State == "Resumed") resumed.Add(e.Activity); };
            global::Android.App.Phone.ActivityStateChanged += record;
            lock (Looper.UnhandledErrors) Looper.UnhandledErrors.Clear();
            try
            {
                var navigation = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                var shown = parameterType == null
                    ? navigation.Navigate(viewModelType)
                    : (System.Threading.Tasks.Task<bool>)typeof(IMvxNavigationService).GetMethods()
                        .Single(m => m.Name == nameof(IMvxNavigationService.Navigate) && m.GetGenericArguments().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Type))
                        .MakeGenericMethod(parameterType)
                        .Invoke(navigation, new[] { viewModelType, parameterType == typeof(string) ? "" : Activator.CreateInstance(parameterType), null, default(System.Threading.CancellationToken) });
                Assert.True(shown.Wait(10000) && shown.Result, viewModelType.Name + " was not shown");
                Assert.True(Looper.MainLooper.WaitIdle());
                Assert.Empty(Looper.UnhandledErrors);
                var activity = Assert.Single(resumed, a => a.GetType() == activityType);

                // The controls the view reads (a lookup of a wrong type throws here).
                var missing = new List<string>();
                Looper.MainLooper.Invoke(() =>
                {
                    // (BaseActivity's help button is optional: a layout may have none.)
                    foreach (var property in activityType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                 .Where(p => p.DeclaringType.Assembly == AppAssembly && !p.DeclaringType.IsGenericType && typeof(View).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0))
                        if (property.GetValue(activity) == null)
                            missing.Add(property.Name);
                    activity.Finish();
                });
                Assert.True(missing.Count == 0, name + " lacks " + string.Join(", ", missing));
                Looper.MainLooper.WaitIdle();
            }
            finally
            {
                global::Android.App.Phone.ActivityStateChanged -= record;
            }
        }

        /// <summary>
        /// The app as the splash screen brings it up (the app's Setup), on a fresh phone, its databases made, a user
        /// signed in (stored by the app's user service, as sign-in does) and today selected (as the home screen does).
        /// </summary>
        static void StartApp()
        {
            System.Environment.SetEnvironmentVariable("DALVEVEL_DEVICE_DIR", Directory.CreateTempSubdirectory("dalvevel-views").FullName);
            System.Environment.SetEnvironmentVariable("DALVEVEL_SERVER_URL", "http://127.0.0.1:9/");
            var setup = (MvxAndroidSetup)Activator.CreateInstance(AppAssembly.GetTypes().Single(t => !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t)));
            setup.PlatformInitialize(Application.Context);
            setup.Initialize();
            Mvx.IoCProvider.Resolve<IDatabaseManager>().CheckForUpdates(App.CurrentEnvironment.DatabaseVersion);
            Assert.True(Mvx.IoCProvider.Resolve<IUserService>().CreateNewUser(new UserRecord("dana@test.example", "Views-pass-1", Guid.NewGuid().ToString(), 0)));
            App.SelectedDate = SystemDate.Today;
        }
    }
}
