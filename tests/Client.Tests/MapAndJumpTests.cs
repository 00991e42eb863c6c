using System;
using System.IO;
using System.Linq;
using System.Threading;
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
        static Character Pilot(Player player) => player.Server.World.Character(Player.Email, "Kira Nova");

        static T InWorld<T>(Player player, Func<Character, T> read)
        {
            lock (player.Server.World)
                return read(Pilot(player));
        }

        /// <summary>Launches a docked pilot: in space, with the function panel.</summary>
        static Player InSpace(Player player)
        {
            player.Do("click fastpanel OpenUIByName UndockCheck");
            player.WaitFor("== FunctionPanelView");
            return player;
        }

        /// <summary>Opens the star map (the systems tab) and taps a system, as a player looks at the map first.</summary>
        static string TapSystem(Player player, string point, string name)
        {
            player.Do("click fastpanel OpenUIByName Maps");
            player.WaitFor("System1 [MapSystem]");
            player.Do("tap " + point);
            return player.WaitFor("Выбрана система " + name);
        }

        [Fact]
        public void Map_ShowsTheSystemsAndTheJumpRadius_ATapSelectsASystemOrALocation_WithTheFuelAJumpNeeds()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Maps");
                var screen = player.WaitFor("System4 [MapSystem] at 208 400 \"Draco\"");
                Assert.Contains("(Вы в системе Aurora)", screen);
                Assert.Contains("line _jumpRadiusMapObject: circle around 400 240 radius 128", screen); // the drive's 8 units

                player.Do("tap 496 272");
                screen = player.WaitFor("Выбрана система Borealis");
                Assert.Contains("Топлива необходимо для прыжка: 632", screen);
                Assert.DoesNotContain("_jumpButton", screen); // docked
                Assert.Contains("line _systemsMapObjects: 400 240 -> 496 272", screen);

                player.Do("press map Система");
                screen = player.WaitFor("1_3 [MapInstance]");
                Assert.Contains("1_2 [MapInstance] at ", screen);
                Assert.Contains("\"Aurora I\\nAurora Prime\"", screen);
                var belt = System.Text.RegularExpressions.Regex.Match(screen, @"1_3 \[MapInstance\] at (\d+ \d+)").Groups[1].Value;
                player.Do("tap " + belt);
                screen = player.WaitFor("Выбрана локация Aurora Belt");
                Assert.Contains("Топлива необходимо для прыжка: 1", screen);

                player.Do("click mapsolar CloseMap");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic), FastPanelUI");
            }
        }
    }
}
