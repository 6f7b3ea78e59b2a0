/*
 * Startup class for the app. Initialize runs the CommonSetup registrations, then registers
 * ConnectAppStart as the custom start and resolves the analytics service, so the registrations
 * come first. Static members give app-wide access to the IoC-resolved environment, the Bluetooth
 * background task, the device type and a shared selected date.
 */
using DalveVel.Core.Services;
using MvvmCross;
using MvvmCross.IoC;
using System;
using DalveVel.Core.Services.API;
using DalveVel.Core.Helpers;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.ViewModels.Home;
using XUS;
using DalveVel.Core.ViewModels;
using DalveVel.Core.Commands;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Services.Database.Native_App;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Core.CustomControls.PasswordStrength;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services;

namespace DalveVel.Core
{
    public class App : CBCApplication
    {

        static IAnalyticsService _analyticsService;

        public override void Initialize()
        {
            CommonSetup.Initialise();
            RegisterCustomAppStart<ConnectAppStart>();
            _analyticsService = Mvx.IoCProvider.Resolve<Services.IAnalyticsService>();


        }
        /// <summary>
        /// Resolves the Bluetooth manager on every call and returns whatever StartBackgroundTask
        /// reports.
        /// </summary>
        public static bool InitialiseBluetoothScan()
        {
            var bluetoothManager = Mvx.IoCProvider.Resolve<IBluetoothConnectionManager>();
            return bluetoothManager.StartBackgroundTask();
             
        }

        /// <summary>
        /// Resolved from the container on each access rather than cached.
        /// </summary>
        public static Core.Helpers.IEnvironment CurrentEnvironment => Mvx.IoCProvider.Resolve<Core.Helpers.IEnvironment>();

        public static Core.Models.DeviceEnum DeviceType { get; set; }
        
        /// <summary>
        /// Set from SystemDate.Today once, when the type is first used; it changes only through the
        /// setter.
        /// </summary>
        static DateTime _selectedDate = SystemDate.Today;
        public static DateTime SelectedDate { get => _selectedDate; set => _selectedDate = value; }
    }
}
