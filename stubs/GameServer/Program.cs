// Stand-in for the game's login and app servers: the console entry point.
// Usage: GameServer <loginPort> <appPort>   (loopback only; the client finds the
// login server through UserSettings.IP in its settings file)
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
                server.Start(loginPort, appPort);
                Console.WriteLine("login server on 127.0.0.1:" + server.LoginPort + ", app server on 127.0.0.1:" + server.AppPort);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
