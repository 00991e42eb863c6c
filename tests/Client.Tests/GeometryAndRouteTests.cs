/*
 * Checks the client's calculations against the shipped data that GameData.Load puts into static
 * state: jump fuel, dock zone, positions of locations on their orbits as server time moves, loot
 * range and owner, ship movement, server time conversion and route finding. Tests shift
 * ServerTime.Offset and set the player through statics, so Dispose puts both back after each test.
 * Some tests look systems and locations up by name and need exactly one match.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Space geometry and loot range, ship movement, server time, route finding (jobs.md §6 L5-L8).</summary>
    public class GeometryAndRouteTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Load runs each time but returns at once
        /// after its first full run.
        /// </summary>
        public GeometryAndRouteTests() => GameData.Load();

        public void Dispose()
        {
            // The offset goes back to 0 and the player is cleared, so the next test starts at
            // local time with no character.
            ServerTime.Offset = 0;
            GameData.ClearPlayer();
        }

        /// <summary>
        /// Single throws when no system, or more than one, has the name, which fails the test.
        /// </summary>
        static StarSystem System(string name) => MainDataModel.StarSystems.Single(s => s.Name == name);

        /// <summary>
        /// Searches the locations of every system, which GameData.Load filled from the instance
        /// data.
        /// </summary>
        static Instance Location(string name) => MainDataModel.StarSystems.SelectMany(s => s.Instance).Single(i => i.InstanceName == name);

        [Fact]
        public void Geometry_JumpFuelDockZoneAndOrbits()
        {
            StarSystem aurora = System("Aurora"), borealis = System("Borealis");
            // 100 × √40 is about 632.46, which the assert expects as 632.
            Assert.Equal(632, MathHelper.GetNeededFuelForJumpToSystem(aurora.X, aurora.Y, borealis.X, borealis.Y)); // 100 × √40

            var station = MainDataModel.Stations.Single(s => s.StationName == "Aurora Prime");
            // The two calls differ only in 0.3 against 0.5, which puts the dock zone radius
            // between them.
            Assert.True(MathHelper.CheckPointOnCircle(station.X, station.Y, 1.0, 0.3, StaticValues.StationDockZoneRadius));
            Assert.False(MathHelper.CheckPointOnCircle(station.X, station.Y, 1.0, 0.5, StaticValues.StationDockZoneRadius));

            // A location off the orbits stays at its start point; orbiting ones are 3 units per orbit from the star.
            var deepSpace = Location("Aurora Deep Space");
            var position = MapHelper.GetSpaceMapObjectPosition(ref deepSpace);
            Assert.Equal((12d, -4d), (position.x, position.y));
            var belt = Location("Aurora Belt");
            position = MapHelper.GetSpaceMapObjectPosition(ref belt);
            // A distance of 6 from the star is the second orbit at 3 units per orbit, checked to 9
            // decimals.
            Assert.Equal(6d, Math.Sqrt(position.x * position.x + position.y * position.y), 9);

            // Bodies move along their orbit with server time: 3° an hour on the first orbit.
            var planet = Location("Aurora I");
            var before = MapHelper.GetSpaceMapObjectPosition(ref planet);
            ServerTime.Offset += 3_600_000;
            var after = MapHelper.GetSpaceMapObjectPosition(ref planet);
            // The difference of the two Atan2 angles is turned into degrees; adding 720 and taking
            // % 360 maps a negative result such as -357 to 3.
            double turned = (Math.Atan2(after.y, after.x) - Math.Atan2(before.y, before.x)) * 180 / Math.PI;
            Assert.Equal(3d, (turned + 720) % 360, 1);

            // 1.5° an hour on the second orbit, also across a multiple of 360 hours of server time.
            double hours = DataSource.Source.GetCurrentServerTime().Ticks / (double)TimeSpan.TicksPerHour;
            // Moves server time to half an hour before the next multiple of 360 hours, so the
            // one-hour step crosses it; e.g. at 1000 h the target is 1080 h, and 79.5 h are added.
            ServerTime.Offset += (long)((Math.Ceiling(hours / 360) * 360 - hours - 0.5) * 3_600_000);
            before = MapHelper.GetSpaceMapObjectPosition(ref belt);
            ServerTime.Offset += 3_600_000;
            after = MapHelper.GetSpaceMapObjectPosition(ref belt);
            turned = (Math.Atan2(after.y, after.x) - Math.Atan2(before.y, before.x)) * 180 / Math.PI;
            Assert.Equal(1.5d, (turned + 720) % 360, 1);
        }

        [Fact]
        public void Loot_OnlyWithinRangeAndForItsOwner()
        {
            var wreck = new Wreck { X = 5, Y = 5, CharacterOwnerName = "Kira", ShipOwnerName = "Swift" };
            // 5.5, 5.5 is about 0.71 from the wreck and 5.8, 5.8 about 1.13, so the loot range
            // lies between.
            Assert.True(wreck.RangeIsAvailableForLoot(5.5, 5.5));
            Assert.False(wreck.RangeIsAvailableForLoot(5.8, 5.8));

            // Both the character and the ship name must match the owner; a container with no owner
            // set accepts anyone.
            Assert.True(wreck.NotOtherOwner("Kira", "Swift"));
            Assert.False(wreck.NotOtherOwner("Kira", "Other ship"));
            Assert.False(wreck.NotOtherOwner("Zed", "Swift"));
            Assert.True(new Container { X = 0, Y = 0 }.NotOtherOwner("Zed", "Any"));
        }

        [Fact]
        public void Movement_ShipTurnsFliesToItsDestinationAndStops()
        {
            // The player's ship as ←CharSelection makes it, given a destination as ←Move delivers it.
            var ship = new ShipBasic(GameData.Ship("RookieShip", "Basic Drive"), new Character { Name = "Kira" });
            // Server time in milliseconds; a start two seconds back makes the first UpDate see two
            // seconds of flight.
            long now = ServerTime.ToServerTime(DateTime.Now.Ticks);
            ship.Move.NewDest = new SetNewDest { Character = "Kira", Start = new Vector(0, 0), DestPosition = new Vector(6, 0), startAngle = 0, StartTime = now - 2000 };

            double Left() => MathHelper.GetDistanceBetweenTwoPoints(ship.Move.CurrentParameter.CurrentPosition.x, ship.Move.CurrentParameter.CurrentPosition.y, 6, 0);
            ship.Move.UpDate();
            double left = Left();
            Assert.InRange(left, 0.5, 5.5);                        // under way after two seconds
            Assert.Equal(-90d, ship.Move.CurrentParameter.CurrentAngle, 1); // turned toward +x

            var watch = Stopwatch.StartNew();
            // Updates every 100 ms until the finish point, with an 8 s cap so a ship that never
            // arrives fails instead of hanging.
            while (!ship.Move.IsFinishPoint() && watch.ElapsedMilliseconds < 8000)
            {
                Thread.Sleep(100);
                ship.Move.UpDate();
                // 1e-9 allows floating-point noise while the remaining distance must never grow.
                Assert.True(Left() <= left + 1e-9, "moved away from the destination");
                left = Left();
            }
            Assert.Equal(IntervalType.stop, ship.Move.GetIntervalType());
            Assert.True(left < 0.05, "stopped " + left + " from the destination");
        }

        [Fact]
        public void ServerTime_ConvertsBothWays()
        {
            ServerTime.Offset = 3_600_000; // as ServerTime.SetResponse leaves it when the server is an hour ahead
            var local = new DateTime(2030, 5, 1, 12, 0, 0);

            // Ticks divided by 10,000 give milliseconds, to which the offset is added.
            Assert.Equal(local.Ticks / 10_000 + 3_600_000, ServerTime.ToServerTime(local.Ticks));
            Assert.Equal(local.AddHours(1), DataSource.Source.GetServerTime(local));
            Assert.Equal(local, DataSource.Source.GetLocalTimeFromServerTyme(local.AddHours(1)));
            // Duration takes the absolute difference, so the check passes whether the clock reads
            // slightly early or late.
            Assert.True((DataSource.Source.GetCurrentServerTime() - DateTime.Now.AddHours(1)).Duration() < TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void Route_NeedsAnIntermediateJumpBeyondTheDriveRange()
        {
            // Aurora → Cygnus is 11.2: too far for the Basic Drive (8), so via Borealis; the Improved Drive (12) jumps straight.
            GameData.SetPlayer(new Character { Name = "Kira", SystemID = 1, InstanceID = 2 }, GameData.Ship("RookieShip", "Basic Drive"));
            // A route lists the start system first, then each jump: 1 → 2 → 3.
            Assert.Equal(new[] { 1, 2, 3 }, PathFinderHelper.GetNewRoute(3));
            Assert.Equal(new[] { 1, 2 }, PathFinderHelper.GetNewRoute(2));

            GameData.SetPlayer(new Character { Name = "Kira", SystemID = 1, InstanceID = 2 }, GameData.Ship("Prospector", "Improved Drive"));
            Assert.Equal(new[] { 1, 3 }, PathFinderHelper.GetNewRoute(3));

            // The same from a star map that lists its systems in another order.
            GameData.SetPlayer(new Character { Name = "Kira", SystemID = 1, InstanceID = 2 }, GameData.Ship("RookieShip", "Basic Drive"));
            // Reverse changes the shared static list in place; the finally restores the order even
            // when the assert fails, since the later tests see the same list.
            MainDataModel.StarSystems.Reverse();
            try
            {
                Assert.Equal(new[] { 1, 2, 3 }, PathFinderHelper.GetNewRoute(3));
            }
            finally
            {
                MainDataModel.StarSystems.Reverse();
            }
        }

        [Fact]
        public void Route_NoneToAnUnknownOrTheOwnSystem()
        {
            GameData.SetPlayer(new Character { Name = "Kira", SystemID = 1, InstanceID = 2 }, GameData.Ship("RookieShip", "Basic Drive"));
            // Both an unknown system (99) and the player's own system (1) give an empty route.
            Assert.Empty(PathFinderHelper.GetNewRoute(99));
            Assert.Empty(PathFinderHelper.GetNewRoute(1));
        }
    }
}
