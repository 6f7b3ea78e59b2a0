using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DalveVel.Core;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Core.Helpers;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Notifications;
using DalveVel.Servers;
using DalveVel.Shared.ServiceKit;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Connectivity;
using Xunit;

namespace DalveVel.Tests
{
    // Account jobs through the app's AccountService against the account server on a free loopback port.
    [Collection(nameof(Phone))]
    public class AccountServerTests : IDisposable
    {
        private static readonly string BreachedPassword = "Password123!";
        private readonly StringWriter _mail = new StringWriter();
        private readonly WebApplication _servers;

        public AccountServerTests()
        {
            _servers = DalveVelServers.Start(0, new[] { Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(BreachedPassword))) + ":42" }, _mail);
            Phone.Start(_servers.BaseUrl());
        }

        public void Dispose() => _servers.StopAsync().GetAwaiter().GetResult();

        [Fact]
        public async Task AccountSignsInOnlyAfterActivationAndAfterAPasswordChangeOnlyWithTheNewPassword()
        {
            var accounts = Mvx.IoCProvider.Resolve<IAccountService>();
            Assert.True(await accounts.CreateAccountAsync("anna@test.example", "Old-pass-1"));
            Assert.IsType<ApiStatusEmailNotVerified>(await accounts.LoginAsync("anna@test.example", "Old-pass-1"));

            await Phone.OpenLink(_mail, "anna@test.example");
            Assert.IsType<ApiStatusOk>(await accounts.LoginAsync("anna@test.example", "Old-pass-1"));

            Assert.True(await accounts.SendUpdatePasswordAsync("anna@test.example", "New-pass-2", "Old-pass-1"));
            Assert.IsType<ApiStatusUserNotFound>(await accounts.LoginAsync("anna@test.example", "Old-pass-1"));
            Assert.IsType<ApiStatusOk>(await accounts.LoginAsync("anna@test.example", "New-pass-2"));
        }

        [Fact]
        public async Task WrongPasswordsFailThenLockTheAccountAndABreachedPasswordIsFound()
        {
            var accounts = Mvx.IoCProvider.Resolve<IAccountService>();
            await accounts.CreateAccountAsync("ben@test.example", "Right-pass-1");
            await Phone.OpenLink(_mail, "ben@test.example");

            Assert.IsType<ApiStatusUserNotFound>(await accounts.LoginAsync("ben@test.example", "Wrong-pass-1"));
            Assert.IsType<ApiStatusUserNotFound>(await accounts.LoginAsync("ben@test.example", "Wrong-pass-2"));
            Assert.IsType<ApiAccountLocked>(await accounts.LoginAsync("ben@test.example", "Wrong-pass-3"));
            Assert.IsType<ApiAccountLocked>(await accounts.LoginAsync("ben@test.example", "Right-pass-1"));

            var strength = Mvx.IoCProvider.Resolve<IPasswordStrengthCalculator>();
            Assert.True(await strength.IsPasswordBreached(BreachedPassword));
            Assert.False(await strength.IsPasswordBreached("Right-pass-1"));
        }
    }

    /// <summary>
    /// The phone for the service tests: a fresh data folder, the app initialised as MvxSetup does it (its
    /// services registered by CommonSetup) and in the platform's place an app-values class like the Android
    /// one, a file service on the data folder, an in-memory secure store and quiet dialogs (every dialog answers with its first button).
    /// </summary>
    [CollectionDefinition(nameof(Phone), DisableParallelization = true)]
    public class Phone
    {
        public static string Start(string serverUrl, string dataFolder = null)
        {
            dataFolder ??= Directory.CreateTempSubdirectory("dalvevel-phone").FullName;
            System.Environment.SetEnvironmentVariable("DALVEVEL_SERVER_URL", serverUrl);
            var ioc = Mvx.IoCProvider = new MvxIoCProvider();

            // In the platform's place (the Android Setup registers its own of these).
            ioc.RegisterSingleton<IFileService>(new FolderFileService(dataFolder));
            ioc.RegisterSingleton<ISecureDataService>(new MemorySecureData());
            foreach (var quiet in new[] { typeof(IAlertService), typeof(IBackgroundingService), typeof(ILauncher), typeof(IWebLauncher), typeof(IAnalyticsService), typeof(ILocalNotificationService), typeof(IPermissions) })
                ioc.RegisterSingleton(quiet, Quiet.Of(quiet));
            ioc.LazyConstructAndRegisterSingleton<IEnvironment, PhoneEnvironment>();
            ioc.LazyConstructAndRegisterSingleton<IAppValues, PhoneAppValues>();
            ioc.LazyConstructAndRegisterSingleton<SQLite.Net.Interop.ISQLitePlatform>(() => new SQLite.Net.Platform.SQLCipher.XamarinAndroid.SQLitePlatformAndroid(Mvx.IoCProvider.Resolve<IAppValues>().DbKey));
            ioc.LazyConstructAndRegisterSingleton<BaseHashCryptographyService, DalveVel.Shared.Cryptography.HashCryptographyService>();

            // As MvxSetup does: the app is registered and initialised (App.Initialize runs CommonSetup).
            var app = new App();
            ioc.RegisterSingleton<IMvxApplication>(app);
            ioc.LazyConstructAndRegisterSingleton<IMvxViewModelLoader, MvxViewModelLoader>();
            app.Initialize();

            // As the app's start does: the databases are made or migrated before anything else.
            var environment = ioc.Resolve<IEnvironment>();
            ioc.Resolve<IDatabaseManager>().CheckForUpdates(environment.DatabaseVersion);
            return dataFolder;
        }

        /// <summary>Opens the link of the last mail sent to the address, as its reader would.</summary>
        public static async Task OpenLink(StringWriter mail, string address)
        {
            var link = mail.ToString().Split('\n').Last(l => l.Contains("To: " + address + " ")).Split("Link: ")[1].Trim();
            using var http = new HttpClient();
            (await http.GetAsync(link)).EnsureSuccessStatusCode();
        }

        private class PhoneAppValues : SharedAppValues
        {
            protected override Guid GetAccessId() => Guid.Empty;
            protected override Guid GetSecretKey() => Guid.Empty;
            public override ApplicationValues LoadApplication() => new ApplicationValues(ApplicationName, "1.0.0.0", "1.0.0.0", "en-GB", "en_GB", GetAccessId(), GetSecretKey());
            public override string ApplicationName => "DalveVel.Android";
            public override UMS.Phone GetPhoneDetails() => new UMS.Phone { Make = "Test", Model = "Phone", OSVersion = "14", AppVersion = 1, AppVersionNumber = "1.0", TimeZoneOffset = "+00:00" };
            public override bool ShowRatingsPrompt => false;
        }

        private class PhoneEnvironment : ProductionEnvironment
        {
            public PhoneEnvironment(IFileService fileService) : base(fileService)
            {
            }

            public override string AppCenterId => null;
        }

        private class MemorySecureData : ISecureDataService
        {
            private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
            public void Set(string key, string value) => _values[key] = value;
            public void Remove(string key) => _values.Remove(key);
            public string Get(string key) => _values.TryGetValue(key, out var value) ? value : null;
        }

        private class FolderFileService : IFileService
        {
            private readonly string _folder;
            public FolderFileService(string folder) => _folder = folder;
            private string In(string subFolder) => Directory.CreateDirectory(Path.Combine(_folder, subFolder ?? "")).FullName;
            public string GetCacheLocation(string subFolder = "") => In(Path.Combine("cache", subFolder));
            public string GetLibraryLocation(string subFolder = "") => In(Path.Combine("files", subFolder));
            public string GetDocumentsLocation(string subFolder = "") => In(Path.Combine("files", subFolder));
            public bool CopyFile(string sourcePath, string targetPath) { File.Copy(sourcePath, targetPath, true); return true; }
            public string ReadAllText(string sourcePath) => File.ReadAllText(sourcePath);
            public bool FileExists(string path) => File.Exists(path);
            public bool FolderExists(string path) => Directory.Exists(path);
            public void DeleteFile(string path) => File.Delete(path);
            public void CreateFolderIfNotExists(string path) => Directory.CreateDirectory(path);
            public string GetResourceLocation(string resourceName) => Path.Combine(_folder, resourceName);
            public string GetResourceLocation(string resourceName, string subFolder) => Path.Combine(_folder, subFolder, resourceName);
            public string[] ReadAllLines(string filename) => File.ReadAllLines(filename);
            public string[] ReadAllLines(string filename, Encoding encoding) => File.ReadAllLines(filename, encoding);
            public Stream OpenRead(string fileName) => File.OpenRead(fileName);
            public void WriteAllLines(string filename, string[] contents) => File.WriteAllLines(filename, contents);
        }

        /// <summary>A platform service that does nothing: every call returns the default answer (false, 0, null).</summary>
        public class Quiet : DispatchProxy
        {
            public static object Of(Type type) => typeof(DispatchProxy).GetMethod(nameof(Create), 2, Type.EmptyTypes).MakeGenericMethod(type, typeof(Quiet)).Invoke(null, null);

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == "Error" && args.Length == 1)
                    Console.WriteLine(args[0]);
                var type = method.ReturnType;
                if (type == typeof(Task))
                    return Task.CompletedTask;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var result = type.GetGenericArguments()[0];
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { result.IsValueType ? Activator.CreateInstance(result) : null });
                }
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
