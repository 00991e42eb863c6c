/*
 * Runs the full client against a test server created with the account, and in two tests against a
 * separate GameServer process or a StandInServer. It drives the client by text commands and reads
 * its screen dump and log. Enter fixes the way into the game: log in, close the version notes,
 * select the first character, wait for the view. InSpace edits the server's world before Start, so
 * the client loads a pilot that is already in space. The tests cover fast panel, menu and terminal
 * tabs, notifications, settings, the online sign and reconnect, the clock and the update prompt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>The HUD and the connection: navigation, notifications and alerts, settings, online sign and reconnect, clock, update prompt.</summary>
    public class HudTests
    {
        /// <summary>
        /// The screen line of the online status image when it is pure red, which the reconnect test
        /// awaits as the offline sign.
        /// </summary>
        const string Offline = "image _onlineStatusImage: RGBA(255, 0, 0, 255)";

        /// <summary>Logs in and enters the game with the account's first character; waits for the given view.</summary>
        static void Enter(Player player, string view)
        {
            player.LogIn();
            // After login the version notes come first and must be closed before the character
            // list takes a click; 0 is the account's first character.
            player.WaitFor("Новое в версии 0.2.15");
            player.Do("click aboutversion Close");
            player.Do("click selectcharacter SelectCharacter 0");
            player.WaitFor(view);
        }

        /// <summary>A started game whose pilot enters in space, at its station, with one ore in the cargo.</summary>
        static Player InSpace(out Character pilot, out string ore)
        {
            var player = Player.WithAccount("Kira Nova");
            pilot = player.Server.World.Character(Player.Email, "Kira Nova");
            // Out of the station at X 0.5, with one unit of the first base resource in the cargo,
            // set before Start so the client loads it.
            pilot.InStation = false;
            pilot.X = 0.5;
            ore = StaticValues.OtherItemsStatic.First(i => i.Group == ItemGroupEnum.BaseResource).Name;
            World.Put(player.Server.World.Cargo(pilot.CurrentShip), ore, 1);
            Enter(player.Start(), "InSpaceUI (InSpaceUIViewLogic)");
            // Waits until the space view is shown with no warp view left.
            player.WaitWithout("== InSpaceView", "== WarpInfoView"); // the ship arrives in warp
            return player;
        }

        [Fact]
        public void Navigation_FastPanelMenuTabsAndClosing_OnStation_ThenTheTerminalInSpaceOpensNoDisabledTab()
        {
            using (var player = Player.WithAccount("Kira Nova"))
            {
                // A saved route to system 3: the menu's map entry counts its jumps.
                File.WriteAllText(Path.Combine(player.DataFolder, "UserSettingsData.json"), "{\"IP\":\"127.0.0.1:" + player.Server.LoginPort +
                    "\",\"RoutesOfCharacters\":[{\"CharacterName\":\"Kira Nova\",\"Route\":[1,2,3]}]}");
                Enter(player.Start(), "_stationOnlyDockUI (BaseUIViewLogic)");

                // Each fast panel entry, paired with text its view must show.
                foreach (var (entry, view) in new[] { ("1", "Пилот: Kira Nova"), ("2", "(MarketGoodsOrOrdersTab)"), ("3", "(EquipmentTab)"), ("4", "(AgentsAndMissionsTab)"), ("5", "ChatUI (ChatUIViewLogic)") })
                {
                    player.Do("click fastpanel OpenUI " + entry);
                    player.WaitFor(view);
                }
                // Opening the production tab last makes it the terminal's remembered tab, which
                // the part in space relies on.
                player.Do("click fastpanel OpenUI 4");
                player.Do("press terminaltabcontroller Чертежи и производство");
                player.WaitFor("_productionAndSchemesUI (ProductionAndSchemesTab)");
                player.Do("click viewglobal CloseCurrentView");
                player.WaitWithout("== StationOnlyDockView", "== TerminalTabControllerView");

                player.Do("click fastpanel OpenUIByName OpenMenu");
                string menu = player.WaitFor("_fastUIItemList_0/_countBlock: \"2\""); // two jumps: 1 → 2 → 3
                Assert.Contains("_fastUIItemList_6/Button: \"Чертежи и производство\"", menu);
                player.Do("press menupanel Склад"); // a tab: it opens in its window
                Assert.Contains("== ShipAndDockTabControllerView", player.WaitFor("== StorageView"));
                player.WaitWithout("== StorageView", "== MenuPanelView");
                player.Do("click fastpanel OpenUIByName OpenMenu");
                // Entry 0 of the menu opens its view in place of the current one, as the
                // ShipAndDockTabControllerView wait shows.
                player.Do("click menupanel CloseCurrentAndOpenNewUI 0");
                player.WaitWithout("== StationOnlyDockView", "== ShipAndDockTabControllerView");
                player.Do("click fastpanel OpenUIByName OpenMenu");
                player.WaitFor("MenuPanelUI (MenuPanelUIViewLogic)");
                player.Do("click fastpanel OpenUIByName CloseMenu");
                player.WaitWithout("== StationOnlyDockView", "== MenuPanelView");

                // In space the terminal's production tab, the one last open, is disabled: the terminal opens its first tab.
                player.Do("click fastpanel OpenUIByName UndockCheck");
                player.WaitFor("== FunctionPanelView");
                player.Do("click fastpanel OpenUI 4");
                Assert.DoesNotContain("ProductionAndSchemesTab", player.WaitFor("_agentsAndMissionsUI (AgentsAndMissionsTab)"));
            }
        }

        [Fact]
        public void Navigation_InSpace_TheFastPanelOpensTheMapAndClosesBackToSpace_AndADisabledTabStaysClosed()
        {
            using (var player = InSpace(out _, out _))
            {
                player.Do("click fastpanel OpenUI 2");
                player.WaitFor("MapUI (TabControllerUI)");
                player.Do("click viewglobal CloseCurrentView");
                player.WaitWithout("== InSpaceView", "== MapView");
                player.Do("click fastpanel OpenUI 4");
                player.WaitFor("(AgentsAndMissionsTab)");
                // The screen length before the presses, so the Substring check sees only what was
                // shown after them.
                int mark = player.Screen.Length;
                player.Do("press terminaltabcontroller Чертежи и производство");
                player.Do("press terminaltabcontroller Справка");
                player.WaitFor("== FAQView");
                Assert.DoesNotContain("ProductionAndSchemesTab", player.Screen.Substring(mark));
            }
        }

        [Fact]
        public void Notifications_AContactEntersAndLeaves_AndAlertsComeOneAfterAnother()
        {
            using (var player = Player.WithAccount("Kira Nova", "Rex Hale"))
            {
                player.Server.World.Meet("Kira Nova", "Rex Hale"); // they talked in the local chat before
                player.Start().WaitFor("LoginUI");
                // The forgot-password flow with a wrong password shows the recovery prompt; No
                // closes it, and the login error follows.
                player.Do("click login ForgotPasswordOpen");
                player.LogIn("wrong-password");
                player.WaitFor("Восстановление пароля");
                player.Do("click alert NoResultAlert");
                player.WaitFor("Проверьте корректность пары логин-пароль.");
                player.CloseAlert();
                Enter(player, "_stationOnlyDockUI (BaseUIViewLogic)");

                // A second client on the same server logs in and picks the account's second
                // character, Rex Hale.
                var rex = new Player(server: player.Server).Start();
                rex.LogIn();
                rex.WaitFor("Новое в версии 0.2.15");
                rex.Do("click aboutversion Close");
                rex.Do("click selectcharacter SelectCharacter 1");
                rex.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");

                player.WaitFor("Пользователь из вашего списка контактов входит: Rex Hale"); // after the welcome note, which closes by itself
                // Stopping Rex's client logs him out; the counter shows one waiting note, and
                // closing the form shows the leave message.
                rex.Stop();
                player.WaitFor("NotificationCountText: \"1\"");
                player.Do("click notificationpanel CloseForm");
                player.WaitFor("Пользователь из вашего списка контактов выходит: Rex Hale");
            }
        }

        [Fact]
        public void Notifications_CargoDroppedInTheStationZone_IsFined()
        {
            using (var player = InSpace(out var pilot, out string ore))
            {
                player.Do("click fastpanel OpenUIByName Cargo");
                player.WaitFor("SlotButton: \"" + ore + "\"");
                // press selects the ore and ItemFromCargo drops it; the fine of 100 takes the
                // wallet from 5000 to 4900.
                player.Do("press containerandwreck " + ore);
                player.Do("click containerandwreck ItemFromCargo");
                player.Do("click notificationpanel CloseForm");
                player.WaitFor("Снята сумма для штрафа за несанкционированный сброс груза на жилой орбите: 100");
                Assert.Equal(4900, pilot.Wallet);
            }
        }

        [Fact]
        public void Settings_BackReturnsToTheScreenItWasOpenedFrom()
        {
            using (var player = Player.WithAccount("Kira Nova").Start())
            {
                player.WaitFor("LoginUI");
                player.Do("click login OpenSettings");
                player.WaitFor("SettingsUI (SettingsUIViewLogic)");
                // Back returns to whichever screen opened the settings: login, character list,
                // then the station view.
                player.Do("click settings Back");
                player.WaitFor("LoginUI (LoginUIViewLogic)");

                player.LogIn();
                player.WaitFor("Новое в версии 0.2.15");
                player.Do("click aboutversion Close");
                player.Do("click selectcharacter OpenSettings");
                player.WaitFor("SettingsUI (SettingsUIViewLogic)");
                player.Do("click settings Back");
                player.WaitFor("SelectCharacterUI (SelectCharacterUIViewLogic)");

                player.Do("click selectcharacter SelectCharacter 0");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
                player.Do("click fastpanel OpenUIByName OpenMenu");
                player.Do("press menupanel Настройки");
                player.WaitWithout("== SettingsView", "== StationOnlyDockView");
                player.Do("click settings Back");
                player.WaitWithout("== StationOnlyDockView", "== SettingsView");
            }
        }

        [Fact]
        public void OnlineSign_ShowsOfflineWhileTheServerStalls_AndTheClientReconnectsByItself()
        {
            // Two ports from Player.ClosedPort are passed to the server process as its login and
            // app ports.
            int loginPort = Player.ClosedPort(), appPort = Player.ClosedPort();
            var server = Process.Start(new ProcessStartInfo("dotnet", "GameServer.dll " + loginPort + " " + appPort)
                { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true });
            try
            {
                // Reading one line blocks until the server writes its first output.
                server.StandardOutput.ReadLine(); // listening
                // A new temporary folder whose settings point the client at the process's login
                // port.
                var folder = Directory.CreateTempSubdirectory("player").FullName;
                File.WriteAllText(Path.Combine(folder, "UserSettingsData.json"), "{\"IP\":\"127.0.0.1:" + loginPort + "\"}");
                using (var player = new Player(withServer: false, dataFolder: folder).Start())
                {
                    player.WaitFor("LoginUI");
                    player.Do("click login Registration");
                    player.Do("type registration LoginInputField " + Player.Email);
                    player.Do("type registration PassInputField " + Player.Password);
                    player.Do("type registration Pass2InputField " + Player.Password);
                    player.Do("click registration Registration");
                    player.WaitFor("Регистрация прошла успешно.");
                    player.CloseAlert();
                    player.Do("type createcharacter _nameInputFieldStory Kira Nova");
                    player.Do("click createcharacter CreateCharacter");
                    player.WaitFor("Новое в версии 0.2.15");
                    player.Do("click aboutversion Close");
                    player.Do("click selectcharacter SelectCharacter 0");
                    player.WaitWithout("== FastPanelView", "_onlineStatusImage");

                    // kill -STOP suspends the server process and kill -CONT resumes it, so the
                    // client sees a stall rather than a closed connection.
                    Process.Start("kill", "-STOP " + server.Id).WaitForExit();
                    player.WaitFor(Offline); // no ping for 5 s
                    Process.Start("kill", "-CONT " + server.Id).WaitForExit();
                    player.WaitWithout("== FastPanelView", "_onlineStatusImage");
                    // The log text is matched as the client writes it.
                    Assert.Contains("new recconect", player.Log);
                    player.Do("click fastpanel OpenUI 1");
                    player.WaitFor("Пилот: Kira Nova");
                }
            }
            finally
            {
                // The server process is killed even when an assert fails.
                server.Kill();
            }
        }

        [Fact]
        public void Clock_ShowsTheServerTime()
        {
            using (var player = Player.Docked())
            {
                player.Do("click mainobject Ping"); // the scene's call: another Time exchange
                var shown = TimeSpan.Parse(Regex.Match(player.WaitFor("_timerText"), "_timerText: \"(\\d\\d:\\d\\d:\\d\\d)\"").Groups[1].Value);
                // E.g. 14:00:02 local against 02:00:00 shown is 43202 s, % 43200 gives 2; Min also
                // accepts a wrap such as 43198, i.e. 2 s the other way.
                double apart = Math.Abs((DateTime.Now.TimeOfDay - shown).TotalSeconds) % (12 * 3600); // compared on a 12-hour dial
                Assert.True(Math.Min(apart, 12 * 3600 - apart) < 5, "the clock shows " + shown);
            }
        }

        [Fact]
        public void UpdatePrompt_WhenTheServerAnnouncesAnotherVersion_OpensTheReleasesAndQuits()
        {
            var server = new StandInServer { Version = "v. 0.2.16" };
            server.Start(0, 0);
            using (var player = new Player(server: server).Start())
            {
                string alert = player.WaitFor("Устаревшая версия клиента");
                Assert.Contains("Необходимо обновить версию клиента до v. 0.2.16.", alert);
                player.CloseAlert();
                // Quits must be true, and the log must record opening the releases page.
                Assert.True(player.Quits());
                Assert.Contains("open URL: https://code.example/releases", player.Log);
            }
        }
    }
}
