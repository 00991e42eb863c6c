// Stand-in for the game's login server and app (game) server: two loopback
// listeners sharing one in-memory World. Not the real servers: plain answers
// from the world's state and the request, no game rules beyond what the client needs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SqlAdapter;

namespace GameServer
{
    public sealed class StandInServer : IDisposable
    {
        internal readonly World World;
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly List<Connection> _loginConnections = new List<Connection>();
        private readonly List<Connection> _appConnections = new List<Connection>();
        private readonly LoginServer _login;
        private readonly AppServer _app;
        private Timer _pingTimer;

        public int LoginPort { get; private set; }
        public int AppPort { get; private set; }

        /// <summary>The version both servers announce; the client asks to be updated when it differs from its own.</summary>
        public string Version { get; set; } = World.Version;

        public StandInServer()
        {
            World = new World();
            _login = new LoginServer(this);
            _app = new AppServer(this);
        }

        /// <summary>Starts both listeners on loopback; port 0 takes a free port.</summary>
        public void Start(int loginPort, int appPort)
        {
            LoginPort = Listen(loginPort, _loginConnections, _login.Handle, _login.Closed);
            AppPort = Listen(appPort, _appConnections, _app.Handle, _app.Closed);
            // The client counts itself online while the login server pings it at least every 5 s.
            _pingTimer = new Timer(_ => Broadcast(_loginConnections, CommandEnum.Ping, string.Empty), null, 0, 1000);
        }

        internal int OnlineCount
        {
            get { lock (_loginConnections) return _loginConnections.Count; }
        }

        /// <summary>The app connections whose character is at the given place (system and location).</summary>
        internal List<Connection> PlayersAt(int systemId, int instanceId)
        {
            lock (_appConnections)
                return _appConnections.Where(c => c.Character != null && c.Character.SystemID == systemId && c.Character.InstanceID == instanceId).ToList();
        }

        /// <summary>The app connection that plays the named character; null when the pilot is not in the game.</summary>
        internal Connection PlayerNamed(string characterName)
        {
            lock (_appConnections)
                return _appConnections.LastOrDefault(c => c.Character != null && c.Character.Name == characterName);
        }

        /// <summary>The account's login connection, for what the client takes only from the login server.</summary>
        internal Connection LoginOf(string loginName)
        {
            lock (_loginConnections)
                return _loginConnections.LastOrDefault(c => c.LoginName == loginName);
        }

        /// <summary>The login connections that play a character.</summary>
        internal List<Connection> PilotsOnline()
        {
            lock (_loginConnections)
                return _loginConnections.Where(c => c.Character != null).ToList();
        }

        private int Listen(int port, List<Connection> connections, Action<Connection, CommandEnum, string> handle, Action<Connection> closed)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            _listeners.Add(listener);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient tcp;
                    try
                    {
                        tcp = listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var connection = new Connection(tcp);
                    lock (connections) connections.Add(connection);
                    new Thread(() => Serve(connection, connections, handle, closed)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private static void Serve(Connection connection, List<Connection> connections, Action<Connection, CommandEnum, string> handle, Action<Connection> closed)
        {
            while (connection.TryRead(out var cmd, out var json))
            {
                if (cmd == CommandEnum.Exit)
                    break;
                try
                {
                    handle(connection, cmd, json);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("server: " + cmd + ": " + ex.Message);
                    connection.Send(CommandEnum.Error, ex.Message);
                }
            }
            lock (connections) connections.Remove(connection);
            connection.Close();
            closed?.Invoke(connection);
        }

        private static void Broadcast(List<Connection> connections, CommandEnum cmd, object data)
        {
            List<Connection> all;
            lock (connections) all = connections.ToList();
            foreach (var connection in all)
                connection.Send(cmd, data);
        }

        public void Dispose()
        {
            _pingTimer?.Dispose();
            foreach (var listener in _listeners)
                listener.Stop();
            foreach (var connection in _loginConnections.Concat(_appConnections).ToList())
                connection.Close();
        }
    }
}
