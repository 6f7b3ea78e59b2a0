using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Android;
using DalveVel.Android.Views.Profile;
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
    public class ViewsTests : IDisposable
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
            // The view model the views container shows in this activity.
            var views = Mvx.IoCProvider.Resolve<IMvxViewsContainer>();
            var activity = Show(typeof(App).Assembly.GetTypes().First(t => !t.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(t) && views.GetViewType(t) == activityType));
            Assert.IsType(activityType, activity);
            Looper.MainLooper.Invoke(() => AssertControls(activity));
        }

        /// <summary>The screens shown are closed again, so the next test finds the phone as it was.</summary>
        public void Dispose()
        {
            foreach (var activity in global::Android.App.Phone.Activities.Reverse())
                activity.Finish();
            Looper.MainLooper.WaitIdle();
        }

        // The fragments, in the screens that hold them: the home screen's results pager (today, calendar, compare),
        // the add-data week pages, the cycle-length choices; the dialogs over the home screen.
        [Fact]
        public void FragmentsInflateEveryControlTheyLookUp()
        {
            StartApp();
            var seen = new List<Fragment>();
            // The fragments a screen shows now, each with its view and the controls it reads.
            void Collect(Activity host) => Looper.MainLooper.Invoke(() =>
            {
                foreach (var fragment in ((FragmentActivity)host).SupportFragmentManager.Fragments.Where(f => !(f is DialogFragment)))
                {
                    Assert.True(fragment.View != null, fragment.GetType().Name + " has no view");
                    AssertControls(fragment);
                }
                seen.AddRange(((FragmentActivity)host).SupportFragmentManager.Fragments);
            });

            var root = Show(typeof(AndroidRootViewModel));
            Collect(root);
            foreach (var dialogType in AppAssembly.GetTypes().Where(t => !t.IsAbstract && typeof(DialogFragment).IsAssignableFrom(t)))
                Looper.MainLooper.Invoke(() => ((DialogFragment)Activator.CreateInstance(dialogType)).Show(((FragmentActivity)root).SupportFragmentManager, dialogType.Name));
            Assert.True(Looper.MainLooper.WaitIdle());
            Assert.Empty(Looper.UnhandledErrors);
            Collect(root);
            Collect(Show(typeof(AddDataViewModel)));
            // A length is chosen as the user does: the drop-down opens the list, a length is checked and selected.
            var cycleLength = (FragmentActivity)Show(typeof(ProfileCycleLengthViewModel));
            foreach (var choice in new[] { Resource.Id.twentyOne, Resource.Id.thirty, Resource.Id.dontKnow })
            {
                Looper.MainLooper.Invoke(() => cycleLength.FindViewById(Resource.Id.button_drop).PerformClick());
                Assert.True(Looper.MainLooper.WaitIdle());
                Looper.MainLooper.Invoke(() =>
                {
                    var list = cycleLength.SupportFragmentManager.Fragments.OfType<CycleLengthListFragment>().Last().View;
                    list.FindViewById(choice).PerformClick();
                    list.FindViewById(Resource.Id.selectButton).PerformClick();
                });
                Assert.True(Looper.MainLooper.WaitIdle());
                Collect(cycleLength);
            }

            Assert.Empty(Looper.UnhandledErrors);
            var fragmentTypes = AppAssembly.GetTypes().Where(t => !t.IsAbstract && typeof(Fragment).IsAssignableFrom(t)).ToList();
            Assert.Empty(fragmentTypes.Except(seen.Select(f => f.GetType())).Select(t => t.Name));
        }

        /// <summary>Navigates as the app does (with a parameter where the view model takes one) and waits until the phone has shown the activity.</summary>
        static Activity Show(Type viewModelType)
        {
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
                    : (Task<bool>)typeof(IMvxNavigationService).GetMethods()
                        .Single(m => m.Name == nameof(IMvxNavigationService.Navigate) && m.GetGenericArguments().Length == 1 && m.GetParameters()[0].ParameterType == typeof(Type))
                        .MakeGenericMethod(parameterType)
                        .Invoke(navigation, new[] { viewModelType, parameterType == typeof(string) ? "" : Activator.CreateInstance(parameterType), null, default(CancellationToken) });
                Assert.True(shown.Wait(10000) && shown.Result, viewModelType.Name + " was not shown");
                Assert.True(Looper.MainLooper.WaitIdle());
                Assert.Empty(Looper.UnhandledErrors);
                return Assert.Single(resumed);
            }
            finally
            {
                global::Android.App.Phone.ActivityStateChanged -= record;
            }
        }

        /// <summary>
        /// Every control the view reads is there (a lookup of a wrong type throws here). BaseActivity's help button is
        /// optional: a layout may have none.
        /// </summary>
        static void AssertControls(object view)
        {
            var missing = view.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType.Assembly == AppAssembly && !p.DeclaringType.IsGenericType && typeof(View).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                .Where(p => p.GetValue(view) == null).Select(p => p.Name).ToList();
            Assert.True(missing.Count == 0, view.GetType().Name + " lacks " + string.Join(", ", missing));
        }

        /// <summary>
        /// The app as the launcher brings it up on a fresh phone, a user signed in (stored by the app's user service,
        /// as sign-in does) and today selected (as the home screen does).
        /// </summary>
        static void StartApp()
        {
            Phone.Start("http://127.0.0.1:9/");
            Phone.SignIn();
            App.SelectedDate = SystemDate.Today;
        }
    }
}
