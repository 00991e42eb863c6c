/*
 * Starts a client against a test server through Player and checks the login screen it reaches,
 * including the version text and the online count, and checks that connecting with no server
 * raises the connection error alert.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Client.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_ShowsTheLoginScreenWithTheVersionAndTheServersOnlineCount()
        {
            using (var player = new Player())
            using (var otherPlayer = new TcpClient())
            {
                // The raw connection is opened before Start, so the server already holds it when
                // the test waits for an online count of 2.
                otherPlayer.Connect(IPAddress.Loopback, player.Server.LoginPort);
                player.Start();

                string screen = player.WaitFor("Игроков онлайн: 2");
                Assert.Contains("* on screen: LoginUI (LoginUIViewLogic)", player.Screen);
                Assert.Contains("_versionText: \"v. 0.2.15 DEV\"", screen);
            }
        }

        [Fact]
        public void Connect_WithTheServerStopped_RaisesTheConnectionErrorAlert()
        {
            // Start returns the same player, so it can open the using block directly.
            using (var player = new Player(withServer: false).Start())
            {
                player.WaitFor("LoginUI");
                player.Do("click login Connect");

                string screen = player.WaitFor("Ошибка подключения.");
                Assert.Contains("Возможно, сервер сейчас не доступен.", screen);
            }
        }
    }
}
