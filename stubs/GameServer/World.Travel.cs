// Stand-in for the game's servers: warps and jumps between places (a location of a star system) with the rules
// of the client's StaticValues and MathHelper, and the pilots who left the game in space.
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class World
    {
        /// <summary>Units from the centre of a place (its station) where a ship arrives.</summary>
        private const double ArrivalRange = 3;

        private List<StarSystem> _systems;

        /// <summary>Pilots in space who are not in the game (quit, or on their way to another place): no place shows their ships.</summary>
        internal readonly HashSet<string> Away = new HashSet<string>();

        /// <summary>
        /// The fuel a warp to another location of the system (1) or a jump to another system (100 a unit of distance) takes,
        /// as the client counts it; null when the place is not in the map data, is where the ship is, or is beyond the drive's range.
        /// </summary>
        internal int? FuelForJump(Character character, Instance destination)
        {
            _systems ??= new FileService().LoadSystemsData();
            var from = _systems.First(s => s.SystemsID == character.SystemID);
            var to = _systems.FirstOrDefault(s => s.SystemsID == destination.SystemsID);
            if (to == null || new FileService().LoadInstanceData(to.SystemsID).All(i => i.InstanceID != destination.InstanceID)
                || to == from && destination.InstanceID == character.InstanceID)
                return null;
            if (to == from)
                return 1;
            return MathHelper.GetDistanceBetweenSystems(from.X, from.Y, to.X, to.Y) <= StaticValues.GetMaxJumpRange(character.CurrentShip.UserShipEquipment)
                ? MathHelper.GetNeededFuelForJumpToSystem(from.X, from.Y, to.X, to.Y)
                : (int?)null;
        }

        /// <summary>The ship takes the fuel and is at the new place, short of its centre on the ship's heading.</summary>
        internal void Jump(Character character, Instance destination, int fuel)
        {
            character.CurrentShip.CurrentFuel -= fuel;
            character.SystemID = destination.SystemsID;
            character.InstanceID = destination.InstanceID;
            var centre = StationOf(character);
            var arrival = Ahead(new Vector(centre?.X ?? 0, centre?.Y ?? 0), character.CurrentShip.CurrentAngle, -ArrivalRange);
            character.X = arrival.x;
            character.Y = arrival.y;
        }

        /// <summary>A warp's length: the ship speeds up, flies at full warp speed as long, and brakes (the client's Move).</summary>
        internal static double WarpDistance(Ship ship) =>
            2 * Move.WarpingSpeed * StaticValues.GetMaxSpeed(ship.UserShipEquipment) * StaticValues.GetInertia(ship.Type);

        /// <summary>
        /// The point <paramref name="distance"/> units ahead of <paramref name="from"/> on a heading (behind, when negative):
        /// a heading of 0 points up, where the orbit's angle is 90.
        /// </summary>
        internal static Vector Ahead(Vector from, double angle, double distance) =>
            MathHelper.GetPointOnOrbit(distance, from.x, from.y, angle + 90);
    }
}
