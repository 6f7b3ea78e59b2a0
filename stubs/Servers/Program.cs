// Stand-in for the app's servers: the console program. Options: --urls http://127.0.0.1:PORT (or --port PORT)
// and --breached FILE (SHA-1 hashes, one a line, "HASH" or "HASH:COUNT") for the breached-password range API.
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Hosting;

namespace DalveVel.Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
            var port = 5080;
            var urls = Option("--urls");
            if (urls != null)
                port = new Uri(urls.Split(';')[0]).Port;
            else if (Option("--port") != null)
                port = int.Parse(Option("--port"));
            var breached = Option("--breached");
            var app = DalveVelServers.Start(port, breached == null ? null : File.ReadAllLines(breached));
            Console.WriteLine($"DalveVel servers listening on {app.BaseUrl()}");
            app.WaitForShutdown();
        }
    }
}
