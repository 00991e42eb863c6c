// Stand-in for the game's login and app servers: the console entry point.
// Usage: GameServer <loginPort> <appPort> [version]   (loopback only; the client finds the
// login server through UserSettings.IP in its settings file; the version announced is the
// client's own unless given, e.g. "v. 0.2.16" to have the client ask for an update)
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int loginPort = args.Length > 0 ? int.Parse(args[0]) : 10123;
            int appPort = args.Length > 1 ? int.Parse(args[1]) : 10124;
            using (var server = new StandInServer())
            {
                if (args.Length > 2)
                    server.Version = args[2];
                server.Start(loginPort, appPort);
                Console.WriteLine("login server on 127.0.0.1:" + server.LoginPort + ", app server on 127.0.0.1:" + server.AppPort);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
