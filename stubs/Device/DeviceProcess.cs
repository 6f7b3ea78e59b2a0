// Stands in for the phone's power switch: runs the app's process (this program with --app) with the phone's
// data folder and the servers' address, hands it one command at a time and returns the screen it prints after
// it. "reboot" ends the process and starts a new one that first gets BOOT_COMPLETED. The console (Program)
// and the tests drive the phone through this class.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace DalveVel.Device
{
    public sealed class DeviceProcess : IDisposable
    {
        /// <summary>The line the app process writes after each screen.</summary>
        public const string EndOfScreen = "\u001e";

        readonly string _deviceDll;
        readonly string _dataDir;
        readonly string _serverUrl;
        readonly StringBuilder _errors = new StringBuilder();
        Process _process;

        DeviceProcess(string deviceDll, string dataDir, string serverUrl)
        {
            _deviceDll = deviceDll;
            _dataDir = dataDir;
            _serverUrl = serverUrl;
        }

        /// <summary>What the screen showed after the last step.</summary>
        public string Screen { get; private set; }

        /// <summary>What the app process wrote to its error output so far.</summary>
        public string Errors { get { lock (_errors) return _errors.ToString(); } }

        /// <summary>Switches the phone on and opens the app (deviceDll: the built DalveVel.Device.dll).</summary>
        public static DeviceProcess Start(string deviceDll, string dataDir, string serverUrl)
        {
            var device = new DeviceProcess(deviceDll, dataDir, serverUrl);
            device.Launch(false);
            return device;
        }

        /// <summary>Runs one console command and returns the screen after it.</summary>
        public string Send(string command)
        {
            if (command.Trim() == "reboot")
            {
                Stop();
                Launch(true);
                return Screen;
            }
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
            return Screen = ReadScreen();
        }

        void Launch(bool boot)
        {
            var start = new ProcessStartInfo(System.Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8,
            };
            foreach (var arg in new[] { "exec", _deviceDll, "--app" })
                start.ArgumentList.Add(arg);
            if (boot)
                start.ArgumentList.Add("--boot");
            start.Environment["DALVEVEL_DEVICE_DIR"] = _dataDir;
            // As on Android, the app's personal folder (SpecialFolder.Personal, which .NET reads from XDG_DOCUMENTS_DIR
            // here) is its files folder in the data folder.
            start.Environment["XDG_DOCUMENTS_DIR"] = Directory.CreateDirectory(Path.Combine(_dataDir, "files")).FullName;
            if (_serverUrl != null)
                start.Environment["DALVEVEL_SERVER_URL"] = _serverUrl;
            _process = new Process { StartInfo = start };
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_errors) _errors.AppendLine(e.Data); };
            _process.Start();
            _process.BeginErrorReadLine();
            Screen = ReadScreen();
        }

        string ReadScreen()
        {
            var screen = new StringBuilder();
            string line;
            while ((line = _process.StandardOutput.ReadLine()) != null && line != EndOfScreen)
                screen.AppendLine(line);
            if (line == null)
                screen.AppendLine("[the app's process has ended]");
            return screen.ToString();
        }

        void Stop()
        {
            if (_process == null)
                return;
            if (!_process.HasExited)
                _process.Kill(true);
            _process.WaitForExit();
            _process.Dispose();
            _process = null;
        }

        public void Dispose() => Stop();
    }
}
