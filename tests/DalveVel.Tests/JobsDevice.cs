// The jobs' tests drive the app as a user does on the stand-in phone (stubs/Device), through the device
// console's own commands: the servers run in this process on a free loopback port, the phone runs the app in
// its own process with a fresh data folder. A step's screen is what the device prints after it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using DalveVel.Device;
using DalveVel.Servers;
using Microsoft.AspNetCore.Builder;
using Xunit.Sdk;

namespace DalveVel.Tests
{
    public sealed class JobsDevice : IDisposable
    {
        public const string Password = "Kettle-Harbour-Violet-42";

        readonly WebApplication _servers;
        readonly StringWriter _mail = new StringWriter();
        readonly TextWriter _mailWriter;
        readonly List<string> _phoneDirs = new List<string>();
        DeviceProcess _device;

        /// <summary>Starts the servers and switches the phone on (prepare fills the data folder first, as an older app would have).</summary>
        public JobsDevice(Action<string> prepare = null)
        {
            var dll = DeviceDll();
            _mailWriter = TextWriter.Synchronized(_mail);
            _servers = DalveVelServers.Start(0, null, _mailWriter);
            DataDir = Directory.CreateTempSubdirectory("dalvevel-job-").FullName;
            _phoneDirs.Add(DataDir);
            prepare?.Invoke(DataDir);
            _device = DeviceProcess.Start(dll, DataDir, _servers.BaseUrl());
        }

        public string DataDir { get; }
        public string Email { get; } = "jo." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
        public string Screen => _device.Screen;
        public string Mails { get { lock (_mailWriter) return _mail.ToString(); } }

        static string DeviceDll()
        {
            // tests/DalveVel.Tests/bin/<Configuration>/net10.0 -> stubs/Device/bin/<Configuration>/net10.0
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            var dll = Path.Combine(root, "stubs", "Device", "bin", output.Parent.Name, output.Name, "DalveVel.Device.dll");
            if (!File.Exists(dll))
                throw new XunitException($"the device program is not built ({dll}): dotnet build DalveVel.sln");
            return dll;
        }

        /// <summary>Runs the commands one after the other; each must find what it acts on. Returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                // What the step acts on may take a moment to show (a dialog opens after a server call): look again once.
                if (!Refused(_device.Send(command)))
                    continue;
                _device.Send("wait 2");
                if (Refused(_device.Send(command)))
                    Fail($"step \"{command}\" failed");
            }
            return Screen;
        }

        static bool Refused(string screen)
        {
            var first = screen.Split('\n')[0];
            return Regex.IsMatch(first, "^(nothing called|cannot do|the dialog has no|no dialog)|( is disabled| has no items| takes no text)$");
        }

        /// <summary>Lets time pass, a second at a time, until the screen shows the text (at most a minute).</summary>
        public void WaitFor(string text)
        {
            for (var i = 0; i < 60 && !Screen.Contains(text, StringComparison.Ordinal); i++)
                Do("wait 1");
            Shows(text);
        }

        /// <summary>The screen shows each text (else the test fails with the screen and the app's errors).</summary>
        public void Shows(params string[] texts)
        {
            foreach (var text in texts)
                if (!Screen.Contains(text, StringComparison.Ordinal))
                    Fail($"the screen does not show \"{text}\"");
        }

        public void ShowsNot(string text)
        {
            if (Screen.Contains(text, StringComparison.Ordinal))
                Fail($"the screen still shows \"{text}\"");
        }

        public void Fail(string what) => throw new XunitException($"{what}\n--- screen ---\n{Screen}--- app errors ---\n{_device.Errors}");

        /// <summary>The same user on a new phone: the app freshly installed, the same servers.</summary>
        public void NewPhone()
        {
            _device.Dispose();
            _phoneDirs.Add(Directory.CreateTempSubdirectory("dalvevel-job-").FullName);
            _device = DeviceProcess.Start(DeviceDll(), _phoneDirs[^1], _servers.BaseUrl());
        }

        /// <summary>Opens the link of the last mail sent to the address, as the user does in a browser.</summary>
        public void OpenMailLink(string to)
        {
            var link = Regex.Matches(Mails, @"\[mail\] To: (\S+) \|.*\| Link: (\S+)").LastOrDefault(m => m.Groups[1].Value == to)?.Groups[2].Value;
            if (link == null)
                Fail($"no mail to {to}; mails:\n{Mails}");
            using var http = new HttpClient();
            http.GetAsync(link).Result.EnsureSuccessStatusCode();
        }

        /// <summary>The calendar's item for the day: the calendar lists whole months up to this one, each from its day 1.</summary>
        public int DayIndex(DateTime day)
        {
            var cells = Regex.Matches(Screen, @"\[(\d+)\] \S+: Text ""(\d+)""").Select(m => (Index: int.Parse(m.Groups[1].Value), Day: int.Parse(m.Groups[2].Value))).ToList();
            var monthStarts = cells.Where(c => c.Day == 1).ToList();
            var monthsBack = (DateTime.Today.Year - day.Year) * 12 + DateTime.Today.Month - day.Month;
            if (monthsBack >= monthStarts.Count)
                Fail($"no day {day:d MMMM} in the calendar");
            var start = monthStarts[monthStarts.Count - 1 - monthsBack].Index;
            return cells.First(c => c.Index >= start && c.Day == day.Day).Index;
        }

        // Steps that many jobs start with.

        /// <summary>Welcome, create account, terms, activation link, "I've verified": ends on setting up the holder.</summary>
        public void CreateAccount()
        {
            Do("dialog Yes", "tap CreateAccountButton", $"type EmailAddress {Email}", $"type Password {Password}", $"type RepeatPassword {Password}", "tap CreateAccount");
            Shows("Please confirm your email address");
            Do($"type message {Email}", "dialog Confirm", "tap agreesandconditionsbutton");
            // Now and then the first tap opens no confirmation (see the report); the user taps again.
            for (var i = 0; i < 3 && !Screen.Contains("Text \"Ireland\"", StringComparison.Ordinal); i++)
                Do("wait 3", "tap agreesandconditionsbutton");
            Do("dialog Agree");
            Shows("ActivateAccountView");
            OpenMailLink(Email);
            Do("tap emailActivated");
            Shows("SetupReaderView");
        }

        /// <summary>Looks for the holder, presses its icons, connects, and goes on past "Holder added" to the disclaimer.</summary>
        public void SetUpHolder()
        {
            Do("tap gotHolder");
            Shows("IdentifyHolderView");
            // The user presses the icons the holder shows.
            var icons = Regex.Match(Do("holder"), "icons ([^;]*);").Groups[1].Value.Split(", ");
            Do(icons.Select(icon => "tap " + icon).Append("tap connect").ToArray());
            Shows("SetupReaderCompleteView", "Holder added");
            Do("tap certificationcomplete");
            Shows("DisclaimerView");
        }

        /// <summary>Disclaimer, the first day of the last period (daysAgo), a 28-day cycle, all done: ends on the home screen.</summary>
        public void EnterProfile(int daysAgo = 5)
        {
            Do("tap read_leaflet");
            Shows("LastPeriodView");
            Do($"pick lastperiod_calendar {DayIndex(DateTime.Today.AddDays(-daysAgo))}", "tap last_period_next");
            Shows("CycleLengthView");
            Do("tap button_drop", "tap twentyEight", "tap selectButton", "tap cyclelength_next");
            Shows("AllDoneView");
            WaitFor("Next: Button \"Start using the App\"\n");
            Do("tap Next");
            Shows("RootView");
            // On a test day, from noon on, the app reminds the user to take the test; the user closes the reminder.
            if (Screen.Contains("Text \"Test day!\"", StringComparison.Ordinal))
                Do("dialog OK");
        }

        /// <summary>A new user up to the home screen.</summary>
        public void Onboard(int daysAgo = 5)
        {
            CreateAccount();
            SetUpHolder();
            EnterProfile(daysAgo);
        }

        /// <summary>Opens the drawer menu and taps the item with that caption.</summary>
        public string Menu(string caption) => Do("tap toolbar", "tap " + caption);

        public void Dispose()
        {
            _device?.Dispose();
            _servers.StopAsync().Wait();
            ((IDisposable)_servers).Dispose();
            foreach (var dir in _phoneDirs)
                try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
