// Stand-in for the game's app server: a warp to another location and a jump to another system (the ship leaves in warp,
// the client reconnects and the ship arrives in warp at the new place), entering the game in space, and the warp-out
// on quitting from space; the pilots at both places see the ship go (DelChar) and come (AddChar).
using System.Collections.Generic;
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class AppServer
    {
        partial void HandleTravel(Connection client, Character character, CommandEnum cmd, string json)
        {
            var world = _server.World;
            if (!world.InSpace(character))
                return;
            switch (cmd)
            {
                case CommandEnum.CharSelection:
                    Arrive(client, character);
                    break;
                case CommandEnum.Jump:
                    var destination = JsonConvert.DeserializeObject<Instance>(json);
                    var fuel = world.FuelForJump(character, destination);
                    if (fuel == null || fuel > character.CurrentShip.CurrentFuel)
                    {
                        client.Send(CommandEnum.Error, fuel == null ? "Цель прыжка недостижима." : "Недостаточно топлива для прыжка.");
                        break;
                    }
                    WarpOut(client, character, cmd);
                    world.Jump(character, destination, fuel.Value);
                    break;
                case CommandEnum.JumpExit:
                    WarpOut(client, character, cmd);
                    break;
            }
        }

        /// <summary>
        /// The pilot's ship speeds away in warp (the client reconnects or quits once it brakes); the others at the place see it go.
        /// The connection no longer plays the pilot.
        /// </summary>
        private void WarpOut(Connection client, Character character, CommandEnum cmd)
        {
            var world = _server.World;
            world.Flight(character);
            client.Send(CommandEnum.Move, world.SetCourse(character, World.Ahead(new Vector(character.X, character.Y), character.CurrentShip.CurrentAngle,
                World.WarpDistance(character.CurrentShip)), true));
            client.Send(cmd, new List<string> { character.Name, character.CurrentShip.Name });
            Leave(character);
            client.Character = null;
        }

        /// <summary>Entering the game in space (also after a jump): the ship arrives in warp where it is; the others at the place see it come.</summary>
        private void Arrive(Connection client, Character character)
        {
            var world = _server.World;
            var ship = character.CurrentShip;
            world.Flight(character);
            world.Land(character);
            world.Away.Remove(character.Name);
            var arrival = new Vector(character.X, character.Y);
            var start = World.Ahead(arrival, ship.CurrentAngle, -World.WarpDistance(ship));
            character.X = start.x;
            character.Y = start.y;
            var course = world.SetCourse(character, arrival, true);
            var place = world.PlaceOf(character);
            ToPlace(place, CommandEnum.AddChar, Seen(character), shown => shown.Add("ship:" + character.Name), client);
            ToPlace(place, CommandEnum.Move, course);
            client.Send(CommandEnum.JumpS, new List<string> { character.Name, ship.Name });
            ShowPlace(client, place);
        }

        /// <summary>The pilot is out of the place: the others drop the ship, it stops where it is.</summary>
        private void Leave(Character character)
        {
            var world = _server.World;
            world.Flight(character);
            ToViewers(character, CommandEnum.DelChar, character.Name, shown => shown.Remove("ship:" + character.Name), false);
            world.Land(character);
            world.Away.Add(character.Name);
        }

        /// <summary>An app connection ended: a pilot in space who is not in the game on another connection leaves the place.</summary>
        internal void Closed(Connection client)
        {
            var world = _server.World;
            lock (world)
                if (client.Character != null && world.InSpace(client.Character) && _server.PlayerNamed(client.Character.Name) == null)
                    Leave(client.Character);
        }
    }
}
