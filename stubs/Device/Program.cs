// Stands in for the phone: started plainly, it switches the phone on (DeviceProcess runs the app's process) and
// passes the user's commands to it; started with --app, it is the app's process: it launches the MainLauncher
// activity as Android does (after BOOT_COMPLETED with --boot) and runs the commands (Commands) on the screen.
// Data folder: DALVEVEL_DEVICE_DIR (a fresh one means a fresh install); servers: DALVEVEL_SERVER_URL.
using System;
using System.IO;
using System.Linq;
using Android.App;

namespace DalveVel.Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Contains("--app"))
                return RunApp(args.Contains("--boot"));

            var dataDir = System.Environment.GetEnvironmentVariable("DALVEVEL_DEVICE_DIR");
            if (string.IsNullOrEmpty(dataDir))
                dataDir = Directory.CreateTempSubdirectory("dalvevel-device-").FullName;
            Console.WriteLine($"Phone data folder: {dataDir}");
            Console.WriteLine("Commands: " + Commands.Help);
            using var phone = DeviceProcess.Start(typeof(Program).Assembly.Location, dataDir, System.Environment.GetEnvironmentVariable("DALVEVEL_SERVER_URL"));
            Console.Write(phone.Screen);
            var errorsShown = 0;
            while (true)
            {
                var errors = phone.Errors;
                Console.Error.Write(errors.Substring(Math.Min(errorsShown, errors.Length)));
                errorsShown = errors.Length;
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    return 0;
                if (line.Trim().Length == 0)
                    continue;
                Console.Write(phone.Send(line));
            }
        }

        static int RunApp(bool boot)
        {
            var commands = new Commands();
            if (boot)
                commands.Boot();
            Phone.LaunchMainActivity(typeof(DalveVel.Android.SplashScreen).Assembly);
            Console.Write(commands.Settle());
            Console.WriteLine(DeviceProcess.EndOfScreen);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(commands.Run(line));
                Console.WriteLine(DeviceProcess.EndOfScreen);
            }
            return 0;
        }
    }
}
