/*
 * Tests the client's framing and handshakes by standing in for the servers with loopback
 * TcpListeners on ports the system picks. Each frame is a command byte, a 4-byte length from
 * BitConverter and the JSON text in UTF-16 (Encoding.Unicode); ReadFrame and WriteFrame parse and
 * build it. WaitUntil polls the client's static state. That state is static, so the constructor
 * sets the values held before login and Dispose resets them. xUnit builds a new instance for every
 * test, so both run around each one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using netAPP;
using Newtonsoft.Json;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Both network clients against a loopback listener playing the server: 1 byte command, int32 LE length, UTF-16 JSON.</summary>
    public class NetworkFramingTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; Address reads it back once the listener has
        /// started.
        /// </summary>
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        public NetworkFramingTests()
        {
            GameData.Load();
            _listener.Start();
            // What the program holds before login.
            MainDataModel.Login = new Login { Name = "", Pass = "" };
            GameData.SetPlayer(new Character { Name = "" }, null);
            // A new client for each test, so no connection from an earlier test is reused.
            MainController.AppServerClient = new AppServerClient();
        }

        string Address => "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

        [Fact]
        public void LoginClient_SendsVersion_HandlesOnlineCountAndConnectsToTheAppServer()
        {
            using var appListener = new TcpListener(IPAddress.Loopback, 0);
            appListener.Start();
            // The login client is pointed at this test's listener, which plays the login server.
            var client = MainController.LoginClient = new LoginServerClient { primary_login_server = Address };
            client.start();
            try
            {
                var login = Accept(_listener);
                // The version is serialized as a JSON string, so the payload carries the quotes.
                Assert.Equal((CommandEnum.Version, "\"v. 0.2.15\""), ReadFrame(login));

                // The online count's length arrives in two writes, so the client has to join a
                // length split across reads.
                WriteFrame(login, CommandEnum.GetOnlineCount, 7, split: true);
                Assert.True(WaitUntil(() => MainDataModel.NewOnlineCount == 7));

                // The login server names the game server: the client connects there and introduces itself.
                string appAddress = "127.0.0.1:" + ((IPEndPoint)appListener.LocalEndpoint).Port;
                WriteFrame(login, CommandEnum.Connect, appAddress);
                var app = Accept(appListener);
                // After connecting to the server it was named, the client sends Version first,
                // then Time.
                Assert.Equal(CommandEnum.Version, ReadFrame(app).cmd);
                Assert.Equal(CommandEnum.Time, ReadFrame(app).cmd);
            }
            finally
            {
                // stop runs even when an assert fails, so the client's connection ends with the
                // test.
                client.stop();
            }
        }

        [Fact]
        public void AppClient_SendsVersionTimeAndLogin_TakesServerTime()
        {
            MainDataModel.Login = new Login { Name = "pilot", Pass = "secret" };
            MainController.AppServerClient.start(Address);
            var server = Accept(_listener);

            Assert.Equal((CommandEnum.Version, "\"v. 0.2.15\""), ReadFrame(server));
            // The time request carries an empty JSON string.
            Assert.Equal((CommandEnum.Time, "\"\""), ReadFrame(server));

            WriteFrame(server, CommandEnum.Version, "v. 0.2.15");
            // The server's clock is read halfway through a round trip of a second; its frame's length comes in two parts.
            Thread.Sleep(500);
            long serverTicks = DateTime.Now.AddHours(1).Ticks;
            Thread.Sleep(500);
            WriteFrame(server, CommandEnum.Time, serverTicks, split: true);
            // The ticks sent are an hour ahead, so the expected offset is 3,600,000 with 300 of
            // leeway for the timing of the sleeps.
            Assert.True(WaitUntil(() => Math.Abs(ServerTime.Offset - 3_600_000) < 300), "offset " + ServerTime.Offset);
            Assert.True(MainController.IsValidVersion);
            // The data source's server time is then about an hour ahead of the local clock.
            Assert.True((DataSource.Source.GetCurrentServerTime() - DateTime.Now.AddHours(1)).Duration() < TimeSpan.FromSeconds(2));

            // Login follows the version and time exchange and carries the name set at the start of
            // the test.
            var loginFrame = ReadFrame(server);
            Assert.Equal(CommandEnum.Login, loginFrame.cmd);
            Assert.Equal("pilot", JsonConvert.DeserializeObject<Login>(loginFrame.json).Name);

            // The server goes away in the middle of a message: the client drops the connection.
            server.Write(new byte[] { (byte)CommandEnum.Credits, 100, 0, 0, 0, (byte)'1', 0 });
            // The header announces 100 bytes, but only 2 follow before the socket closes.
            server.Close();
            Assert.True(WaitUntil(() => !MainController.AppServerClient.Connected), "still connected");
        }

        [Fact]
        public void AppClient_OtherServerVersion_MarksTheClientOutdated()
        {
            MainController.AppServerClient.start(Address);
            var server = Accept(_listener);
            // The Version frame the client sends first is read and dropped.
            ReadFrame(server);

            WriteFrame(server, CommandEnum.Version, "v. 0.3.0");
            // A different version raises an alert naming the server's version and marks the client
            // invalid.
            Assert.True(WaitUntil(() => MainController.AlertList.Count > 0));
            Assert.False(MainController.IsValidVersion);
            Assert.Contains("v. 0.3.0", MainController.AlertList[0].Text);
        }

        [Fact]
        public void AppClient_SendBeforeTheConnection_DoesNotBlockLaterFrames()
        {
            // A time request (MainObjectScript.Ping) while the game server is not reached yet: that send fails.
            ServerTime.SendRequest();
            Thread.Sleep(200);

            MainController.AppServerClient.start(Address);
            var server = Accept(_listener);
            // The later connection must still send its Version frame. On timeout the message
            // includes the exception the client logged.
            Assert.True(WaitUntil(() => server.DataAvailable, 2000), "nothing was sent: " + MainObjectScript.ExceptionForLogString);
            Assert.Equal(CommandEnum.Version, ReadFrame(server).cmd);
        }

        public void Dispose()
        {
            try { MainController.AppServerClient.stop(); }
            catch (NullReferenceException) { } // never started: no socket to close
            _listener.Stop();
            Thread.Sleep(100);
            // Every static the tests touch goes back to its value before the test, so the next
            // constructor starts from the same state.
            MainController.AppServerClient = new AppServerClient();
            MainController.LoginClient = null;
            MainController.IsValidVersion = false;
            MainController.AlertList.Clear();
            MainDataModel.NewOnlineCount = -1;
            MainDataModel.Login = null;
            ServerTime.Offset = 0;
            MainObjectScript.ExceptionForLogString = string.Empty;
            GameData.ClearPlayer();
        }

        static NetworkStream Accept(TcpListener listener)
        {
            var accept = listener.AcceptTcpClientAsync();
            // Fails the test after 5 seconds without a connection rather than waiting forever.
            Assert.True(accept.Wait(5000), "the client did not connect");
            var stream = accept.Result.GetStream();
            // Reads time out after 5 seconds, so a frame that never comes throws instead of
            // hanging the test.
            stream.ReadTimeout = 5000;
            return stream;
        }

        static (CommandEnum cmd, string json) ReadFrame(Stream stream)
        {
            var header = new byte[5];
            // ReadExactly loops until the whole header, then the whole payload, are in, however
            // TCP splits them.
            stream.ReadExactly(header);
            // Byte 0 is the command and bytes 1 to 4 the payload's length.
            var payload = new byte[BitConverter.ToInt32(header, 1)];
            stream.ReadExactly(payload);
            return ((CommandEnum)header[0], Encoding.Unicode.GetString(payload));
        }

        // With split, the length arrives in two parts, as TCP may deliver it.
        static void WriteFrame(Stream stream, CommandEnum cmd, object data, bool split = false)
        {
            byte[] payload = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(data));
            var frame = new byte[5 + payload.Length];
            frame[0] = (byte)cmd;
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 1);
            payload.CopyTo(frame, 5);
            if (split)
            {
                // The first write holds the command and two of the four length bytes. The flush
                // and the 100 ms pause make it likely they arrive apart from the rest.
                stream.Write(frame, 0, 3);
                stream.Flush();
                Thread.Sleep(100);
                stream.Write(frame, 3, frame.Length - 3);
            }
            else stream.Write(frame);
        }

        static bool WaitUntil(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms; returns true as soon as the condition holds, and false once the
            // time is over.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
