using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using MvvmCross;
using MvvmCross.ViewModels;
using Xunit;

namespace DalveVel.Tests
{
    // The launcher brings the app up through the app's Setup; every service that Setup and CommonSetup
    // register must then resolve.
    [Collection(nameof(Phone))]
    public class AndroidSetupTests
    {
        [Fact]
        public void EveryRegisteredServiceResolvesAfterSetup()
        {
            // The app's start opens the database first (checked again here); that registers the repositories the services take.
            Phone.Start("http://127.0.0.1:9/");
            Assert.True(Mvx.IoCProvider.Resolve<IDatabaseManager>().CheckForUpdates(App.CurrentEnvironment.DatabaseVersion));

            // The container keeps its registrations by type; it offers no list of them, so it is read as it is.
            var registrations = (IDictionary)Mvx.IoCProvider.GetType()
                .GetField("_resolvers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Mvx.IoCProvider);
            var failures = new List<string>();
            // View models are left out: they are made for a screen (the root one reads the signed-in user's data).
            foreach (var type in registrations.Keys.Cast<Type>().Where(t => !typeof(IMvxViewModel).IsAssignableFrom(t)).ToList())
            {
                try
                {
                    Assert.NotNull(Mvx.IoCProvider.Resolve(type));
                }
                catch (Exception e)
                {
                    failures.Add(type.Name + ": " + e.GetBaseException().Message);
                }
            }
            Assert.True(registrations.Count > 60, "registrations: " + registrations.Count);
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }
    }
}
