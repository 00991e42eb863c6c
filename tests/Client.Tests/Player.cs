using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServer;
using SqlAdapter;

namespace Client.Tests
{
    /// <summary>
    /// A player at the launcher: the game runs as its own process, as a player starts it, pointed by its
    /// settings file at the stand-in server on a free loopback port; the player types commands and reads the screen.
    /// </summary>
    internal sealed class Player : IDisposable
    {
        internal const string Email = "kira@example.org", Password = "secret1";
        internal readonly StandInServer Server;
        internal readonly string DataFolder;
        readonly StringBuilder _screen = new StringBuilder();
        readonly StringBuilder _log = new StringBuilder();
        Process _game;

        /// <summary>With a server unless <paramref name="withServer"/> is false; then the settings point at a closed port.</summary>
        internal Player(bool withServer = true, string dataFolder = null, StandInServer server = null)
        {
            // Without a folder, each player gets a fresh temporary one.
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("player").FullName;
            Server = server ?? (withServer ? new StandInServer() : null);
            // A server passed in is not started here; whoever made it starts it.
            if (Server != null && server == null)
                Server.Start(0, 0);
            // Written only if missing, so a player on a reused data folder keeps its settings.
            if (!File.Exists(Path.Combine(DataFolder, "UserSettingsData.json")))
                File.WriteAllText(Path.Combine(DataFolder, "UserSettingsData.json"), "{\"IP\":\"127.0.0.1:" + (Server?.LoginPort ?? ClosedPort()) + "\"}");
        }

        /// <summary>Starts the game; in its edit mode (the editor, `--edit`) if <paramref name="editMode"/>.</summary>
        internal Player Start(bool editMode = false)
        {
            _screen.Clear();
            // The game gets its data folder on the command line; `--edit` is appended only for
            // edit mode.
            var start = new ProcessStartInfo("dotnet", "Launcher.dll --data \"" + DataFolder + "\"" + (editMode ? " --edit" : ""))
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // The game's environment lacks PERSISTENT_DATA_PATH even when the test runner has it
            // set.
            start.Environment.Remove("PERSISTENT_DATA_PATH");
            _game = Process.Start(start);
            // Handlers are attached before the reads begin; they run on other threads, hence the
            // locks.
            _game.OutputDataReceived += (s, e) => { lock (_screen) _screen.AppendLine(e.Data); };
            _game.ErrorDataReceived += (s, e) => { lock (_log) _log.AppendLine(e.Data); };
            _game.BeginOutputReadLine();
            _game.BeginErrorReadLine();
            return this;
        }

        /// <summary>A player with an account on a new server, with these characters.</summary>
        internal static Player WithAccount(params string[] characters)
        {
            var player = new Player();
            var world = player.Server.World;
            world.Register(new Login { Name = Email, Pass = Password });
            foreach (var name in characters)
                world.CreateCharacter(Email, new CreateCharacter { CharacterName = name, AvatarId = 3, StartClass = 1 });
            return player;
        }

        /// <summary>A started game, logged in and docked with a new character (first changed by <paramref name="setUp"/>): on the station screen.</summary>
        internal static Player Docked(string character = "Kira Nova", Action<World, Character> setUp = null)
        {
            // Only one character exists, so index 0 in the selection list is that character.
            var player = WithAccount(character);
            setUp?.Invoke(player.Server.World, player.Server.World.Character(Email, character));
            player.Start();
            player.LogIn();
            // After login the game shows the version notes, which must be closed before selecting
            // a character.
            player.WaitFor("Новое в версии 0.2.15");
            player.Do("click aboutversion Close");
            player.Do("click selectcharacter SelectCharacter 0");
            player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
            return player;
        }

        internal void LogIn(string password = Password)
        {
            WaitFor("LoginUI");
            Do("type login _loginInputField " + Email);
            Do("type login _passInputField " + password);
            Do("click login Connect");
        }

        internal void Do(string line) => _game.StandardInput.WriteLine(line);

        internal string Screen
        {
            get { lock (_screen) return _screen.ToString(); }
        }

        /// <summary>The game's log (its standard error).</summary>
        internal string Log
        {
            get { lock (_log) return _log.ToString(); }
        }

        /// <summary>Looks at the screen (`show`) until it shows <paramref name="text"/>; returns that one look.</summary>
        internal string WaitFor(string text, double seconds = 20)
        {
            // One deadline covers all looks; each look also gets 10 s of grace past it.
            var end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                string shown = Look(end);
                if (shown.Contains(text))
                    return shown;
                // Checked after the look, so a look that arrives late still counts; if the game
                // has exited, the error carries the screen and the log.
                if (DateTime.Now > end || _game.HasExited)
                    throw new Xunit.Sdk.XunitException("the screen did not show \"" + text + "\":\n" + shown + "\nlog:\n" + _log);
            }
        }

        int _looks;

        // One `show`, read up to the game's answer to a click on a view that is not there, which it prints right after;
        // so a look answered late is not read together with the next one.
        string Look(DateTime end)
        {
            // Only output after this mark belongs to this look.
            int mark = Screen.Length;
            // The counter makes every marker unique, so a late answer from an earlier look is
            // never taken for this one.
            string endOfLook = "no view endoflook" + ++_looks;
            Do("show");
            // No view has this name, so the game answers "no view endoflookN" right after the
            // `show` output.
            Do("click endoflook" + _looks + " x");
            Do("wait 0.2");
            while (true)
            {
                Thread.Sleep(50);
                string shown = Screen.Substring(mark);
                int at = shown.IndexOf(endOfLook, StringComparison.Ordinal);
                if (at >= 0)
                    return shown.Substring(0, at);
                // Without the marker, everything read so far is returned once time is up or the
                // game has gone.
                if (DateTime.Now > end.AddSeconds(10) || _game.HasExited)
                    return shown;
            }
        }

        /// <summary>Looks until the screen shows <paramref name="text"/> and no longer <paramref name="gone"/>.</summary>
        internal void WaitWithout(string text, string gone)
        {
            var end = DateTime.Now.AddSeconds(20);
            // Each WaitFor has its own 20 s; this outer limit bounds the whole loop.
            while (WaitFor(text).Contains(gone))
                Xunit.Assert.True(DateTime.Now < end, "the screen still shows " + gone);
        }

        /// <summary>Closes the open alert, as its OK button does.</summary>
        internal void CloseAlert() => Do("click alert CloseAlert");

        // WaitForExit with a timeout does not wait for the last lines of the log; the one without does, once the game has left.
        internal bool Quits(double seconds = 10)
        {
            if (!_game.WaitForExit(TimeSpan.FromSeconds(seconds)))
                return false;
            // Second wait: lets the last output lines reach the buffers.
            _game.WaitForExit();
            return true;
        }

        /// <summary>Quits the game (as the player would) and waits for it, leaving the server running.</summary>
        internal void Stop()
        {
            if (!_game.HasExited)
            {
                // Quit first, as a player would; kill only if it has not exited within 10 s.
                Do("quit");
                if (!_game.WaitForExit(10000))
                    _game.Kill();
            }
            // Waits for the output to drain, also after a kill.
            _game.WaitForExit();
        }

        internal static int ClosedPort()
        {
            // Binds a free port and releases it, so settings can point at a port nothing is
            // listening on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (_game != null)
                Stop();
            // The server is disposed even when it was passed in by the caller.
            Server?.Dispose();
        }
    }
}
