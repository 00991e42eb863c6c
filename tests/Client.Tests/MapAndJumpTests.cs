using System;
using System.IO;
using System.Text.RegularExpressions;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The star map, routes, warps and jumps, quitting from the game (jobs.md J07, J62-J64). On the star map Aurora (1) is at 400 240,
    /// Borealis (2) at 496 272, Cygnus (3) at 576 208 and Draco (4) at 208 400, 16 points a unit; a new pilot's Basic Drive jumps 8 units.
    /// </summary>
    public class MapAndJumpTests
    {
        /// <summary>
        /// Finds the pilot in the server's world by the account email and the default character
        /// name that Player.Docked creates. The object belongs to the server, so reads of it should
        /// hold the world's lock as InWorld does.
        /// </summary>
        static Character Pilot(Player player) => player.Server.World.Character(Player.Email, "Kira Nova");

        /// <summary>
        /// Runs the read while holding the lock on the server's World, so all the values in one
        /// call, such as the tuples in JumpAndWarp, come from one state of the world.
        /// </summary>
        static T InWorld<T>(Player player, Func<Character, T> read)
        {
            lock (player.Server.World)
                return read(Pilot(player));
        }

        /// <summary>Launches a docked pilot: in space, with the function panel.</summary>
        static Player InSpace(Player player)
        {
            // Waiting for the function panel marks the launch as finished; without it the next
            // command would be sent while the client is still leaving the station.
            player.Do("click fastpanel OpenUIByName UndockCheck");
            player.WaitFor("== FunctionPanelView");
            return player;
        }

        /// <summary>Opens the star map (the systems tab) and taps a system, as a player looks at the map first.</summary>
        static string TapSystem(Player player, string point, string name)
        {
            player.Do("click fastpanel OpenUIByName Maps");
            // The first system's object showing means the systems map is drawn, so the tap that
            // follows lands on it.
            player.WaitFor("System1 [MapSystem]");
            player.Do("tap " + point);
            return player.WaitFor("Выбрана система " + name);
        }

        /// <summary>Turns to the system's own map and taps a location (its object "system_location" is where its orbit has taken it).</summary>
        static string TapLocation(Player player, string mapObject, string name)
        {
            player.Do("press map Система");
            var screen = player.WaitFor(mapObject + " [MapInstance]");
            // The location's drawn position is cut from the screen (the two numbers after "at")
            // and tapped, because the location moves along its orbit and a fixed point would miss
            // it.
            player.Do("tap " + Regex.Match(screen, mapObject + @" \[MapInstance\] at (\d+ \d+)").Groups[1].Value);
            return player.WaitFor("Выбрана локация " + name);
        }

        [Fact]
        public void Map_ShowsTheSystemsAndTheJumpRadius_ATapSelectsASystemOrALocation_WithTheFuelAJumpNeeds()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Maps");
                var screen = player.WaitFor("System4 [MapSystem] at 208 400 \"Draco\"");
                Assert.Contains("(Вы в системе Aurora)", screen);
                // 8 units at 16 points a unit make the 128-point radius, centred on Aurora at 400
                // 240.
                Assert.Contains("line _jumpRadiusMapObject: circle around 400 240 radius 128", screen); // the drive's 8 units

                player.Do("tap 496 272");
                screen = player.WaitFor("Выбрана система Borealis");
                // Aurora to Borealis is dx 96 and dy 32 points, about 101.2 points or 6.32 units,
                // shown as 632 fuel.
                Assert.Contains("Топлива необходимо для прыжка: 632", screen);
                Assert.DoesNotContain("_jumpButton", screen); // docked
                Assert.Contains("line _systemsMapObjects: 400 240 -> 496 272", screen);

                player.Do("click mapsystems SelectOtherMapType"); // the tab turns to the system's map, and back
                Assert.Contains("Карта системы. Система Aurora", player.WaitFor("1_3 [MapInstance] at "));
                player.Do("click mapsystems SelectOtherMapType");
                player.WaitFor("Звездная карта.");

                // Aurora Belt is Aurora's map object 1_3. The same view lists 1_2, whose label
                // names the station, and a jump inside the system costs 1 fuel.
                screen = TapLocation(player, "1_3", "Aurora Belt");
                Assert.Contains("1_2 [MapInstance] at ", screen);
                Assert.Contains("\"Aurora I\\nAurora Prime\"", screen);
                Assert.Contains("Топлива необходимо для прыжка: 1", screen);

                // Closing the map brings back the station screen with its fast panel.
                player.Do("click mapsolar CloseMap");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic), FastPanelUI");
            }
        }

        [Fact]
        public void Route_ThroughTheSystemsInJumpRange_IsSavedForThePilot_ComesBackAtTheNextEntry_AndIsCleared()
        {
            using (var player = Player.Docked())
            {
                TapSystem(player, "576 208", "Cygnus"); // 11.2 units away: via Borealis
                // Cygnus is about 179 points, 11.18 units, from Aurora, which is beyond the 8-unit
                // drive. Aurora to Borealis (6.32) and Borealis to Cygnus (about 102 points, 6.40
                // units) are both in range, so the path goes through Borealis.
                player.Do("click mapsystems GetPath");
                Assert.Contains("_clearRouteButton", player.WaitFor("line _routeMapObjects: 400 240 -> 496 272 -> 576 208"));
                player.Do("click fastpanel OpenUIByName OpenMenu");
                player.WaitFor("_fastUIItemList_0/_countBlock: \"2\""); // two jumps
                // The route is saved in the data folder's settings file under the character's
                // name, as system ids in travel order; three ids make the two jumps counted above.
                string settings = Path.Combine(player.DataFolder, "UserSettingsData.json");
                Assert.Contains("{\"CharacterName\":\"Kira Nova\",\"Route\":[1,2,3]}", File.ReadAllText(settings));

                player.Stop();
                player.Start();
                player.WaitFor("SelectCharacterUI (SelectCharacterUIViewLogic)"); // the saved login logs in
                player.Do("click selectcharacter SelectCharacter 0");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
                player.Do("click fastpanel OpenUIByName Maps");
                player.WaitFor("line _routeMapObjects: 400 240 -> 496 272 -> 576 208");

                player.Do("click mapsystems ClearRoute");
                // WaitWithout keeps looking until the map is drawn again without the route line,
                // because the first look after the click may still show it. After that the
                // settings file holds an empty route.
                player.WaitWithout("System4 [MapSystem]", "line _routeMapObjects");
                Assert.Contains("{\"CharacterName\":\"Kira Nova\",\"Route\":[]}", File.ReadAllText(settings));
            }
        }

        [Fact]
        public void JumpErrors_NoRouteToASystemBeyondEveryJump_NoJumpOfferedWithoutTheFuelItNeeds()
        {
            // The tank is set to 500 before the game starts, which is below the 632 a jump to
            // Borealis needs, so undocking first warns that the tank is not full.
            using (var player = Player.Docked(setUp: (w, kira) => kira.CurrentShip.CurrentFuel = 500))
            {
                player.Do("click fastpanel OpenUIByName UndockCheck");
                player.WaitFor("Топливный бак неполный.");
                player.Do("click undockcheck Undock");
                player.WaitFor("== FunctionPanelView");

                var screen = TapSystem(player, "208 400", "Draco"); // 15.6 units from Aurora, 19.7 from Borealis
                // Draco is also about 415 points, 25.9 units, from Cygnus, so no system within 8
                // units leads there: no fuel figure is shown and no route can be built.
                Assert.DoesNotContain("Топлива необходимо", screen);
                player.Do("click mapsystems GetPath");
                // Without a route the map shows its hint to pick a destination and draws no route
                // line.
                screen = player.WaitFor("Выделите пункт назначения для возможности построения маршрута");
                Assert.DoesNotContain("line _routeMapObjects", screen);

                player.Do("tap 496 272");
                screen = player.WaitFor("Выбрана система Borealis");
                // The ship is in space now, yet 500 fuel is short of 632, so the jump button stays
                // hidden.
                Assert.Contains("Топлива необходимо для прыжка: 632", screen);
                Assert.DoesNotContain("_jumpButton", screen); // offered in space with the fuel (JumpAndWarp)
            }
        }

        [Fact]
        public void JumpAndWarp_ToTheRoutesNextSystem_ThenToALocationOfIt_TheShipLeavesAndArrivesInWarp_WithTheFuelSpent()
        {
            // Before the game starts, an asteroid part with id 90 is added at the pilot's place,
            // so the test can see that the old place's objects are gone after the jump.
            using (var player = InSpace(Player.Docked(setUp: (w, kira) =>
                   {
                       var place = w.PlaceOf(kira); // a part of an asteroid floats there, as a miner laser leaves it beside a full cargo
                       var part = place.Asteroids[0].CreatePartOfAsteroid(10);
                       part.Id = 90;
                       place.Asteroids.Add(part);
                   })))
            {
                // The part is seen before the jump, so its absence later comes from leaving the
                // place.
                player.WaitFor("#partofasteroid_#90 [Wreck]");
                TapSystem(player, "576 208", "Cygnus");
                player.Do("click mapsystems GetPath");
                player.WaitFor("line _routeMapObjects: 400 240 -> 496 272 -> 576 208");
                player.Do("tap 496 272");
                // Borealis is the route's next system and 2000 fuel covers the 632 needed, so in
                // space the jump button is offered.
                Assert.Contains("_jumpButton", player.WaitFor("Выбрана система Borealis"));
                player.Do("click mapsystems Jump");
                player.WaitFor("\"Прыжок: Aurora Prime -> Borealis Hub\"");
                var screen = player.WaitFor("== InSpaceView", 60); // the client reconnected; the ship arrived
                Assert.Contains("PlayerShipFuelProgressBar/LabelValue: \"1368 / 2000\"", screen); // 632 spent
                Assert.Contains("SelectStationCollider [Station]", screen);
                Assert.Contains("#player_#Drone 2-2_Sprite [Ship]", screen);
                Assert.DoesNotContain("#partofasteroid_#", screen); // left behind with the old place's objects
                // On the server the pilot is in system 2, instance 2, with 2000 − 632 = 1368 fuel.
                Assert.Equal((2, 2, 1368), InWorld(player, kira => (kira.SystemID, kira.InstanceID, kira.CurrentShip.CurrentFuel)));
                player.Do("click fastpanel OpenUIByName Maps");
                player.WaitFor("line _routeMapObjects: 496 272 -> 576 208"); // planned again from Borealis

                // 2_3 is Borealis Belt; the system-map jump is offered there too.
                Assert.Contains("_jumpButton", TapLocation(player, "2_3", "Borealis Belt"));
                player.Do("click mapsolar Jump");
                player.WaitFor("\"Прыжок: Borealis Hub -> Borealis Belt\"");
                screen = player.WaitFor("== InSpaceView", 60);
                Assert.Contains("#player_#Drone 2-3_Sprite [Ship]", screen);
                Assert.DoesNotContain("[Station]", screen);
                // The jump inside the system costs 1 fuel, so 1368 becomes 1367, and the pilot is
                // in instance 3, away from the station.
                Assert.Equal((2, 3, 1367), InWorld(player, kira => (kira.SystemID, kira.InstanceID, kira.CurrentShip.CurrentFuel)));
            }
        }

        [Fact]
        public void Quit_OnTheStationAtOnce_InSpaceAfterTheWarpOut_AndTheNextEntryArrivesInWarpWhereTheShipLeft()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel Quit");
                // Docked, quitting ends the process within the default 10 seconds.
                Assert.True(player.Quits());

                player.Start();
                player.WaitFor("SelectCharacterUI (SelectCharacterUIViewLogic)"); // the saved login logs in
                player.Do("click selectcharacter SelectCharacter 0");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
                InSpace(player);
                // In space, quitting first shows the warp-out view, and the game leaves only after
                // it; up to 30 seconds are allowed.
                player.Do("click fastpanel Quit");
                player.WaitFor("== WarpInfoView");
                Assert.True(player.Quits(30));
                // After the quit, the pilot is no longer among the ships at the place the server
                // still keeps for it.
                lock (player.Server.World)
                    Assert.DoesNotContain(Pilot(player), player.Server.World.ShipsAt(player.Server.World.PlaceOf(Pilot(player))));

                player.Start();
                player.WaitFor("SelectCharacterUI (SelectCharacterUIViewLogic)");
                player.Do("click selectcharacter SelectCharacter 0");
                // The next entry starts in warp to where the ship left, near the Aurora station,
                // and the pilot is among that place's ships again.
                player.WaitFor("== WarpInfoView", 60);
                Assert.Contains("SelectStationCollider [Station]", player.WaitFor("== InSpaceView", 60));
                lock (player.Server.World)
                    Assert.Contains(Pilot(player), player.Server.World.ShipsAt(player.Server.World.PlaceOf(Pilot(player))));
            }
        }
    }
}
