// Stand-in for the game's app server: the game in space (undock, flight, targets, modules, mining, scanning,
// loot, jettison, dock, self-destruct and rescue), answered from the World and sent to the pilots at the place;
// its own clock flies the computer-flown ships, repeats the modules' cycles and brings the rescue capsules in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class AppServer
    {
        private Timer _spaceClock;
        private DateTime _nextRecharge;

        /// <summary>What each connection's client has been sent and not told to drop: ships, asteroids, wrecks, containers.</summary>
        private readonly ConditionalWeakTable<Connection, HashSet<string>> _shown = new ConditionalWeakTable<Connection, HashSet<string>>();

        partial void HandleSpace(Connection client, Character character, CommandEnum cmd, string json)
        {
            var world = _server.World;
            _spaceClock ??= new Timer(_ => SpaceClock(), null, 1000, 1000);
            if (cmd == CommandEnum.UnDock)
                Undock(client, character);
            if (cmd == CommandEnum.Resurrection && world.Rescues.ContainsKey(character.Name))
                Rescue(client, character);
            if (!world.InSpace(character))
                return;
            var place = world.PlaceOf(character);
            switch (cmd)
            {
                case CommandEnum.Move:
                    ToViewers(character, CommandEnum.Move, world.SetCourse(character, JsonConvert.DeserializeObject<Vector>(json)));
                    break;
                case CommandEnum.MainShipValue:
                    client.Send(CommandEnum.MainShipValue, ValuesOf(character));
                    break;
                case CommandEnum.Dock:
                    Dock(client, character);
                    break;
                case CommandEnum.TargetOn:
                    var target = JsonConvert.DeserializeObject<Target>(json);
                    if (!world.Targets.TryGetValue(character.Name, out var targets))
                        world.Targets.Add(character.Name, targets = new List<Target>());
                    var targetShip = ShipOf(place, target);
                    if (targets.Count >= 3 || (targetShip == null && LootOf(place, target) == null))
                        break;
                    target.TargetState = TargetState.Targeting;
                    target.TargetingFinishTime = DateTime.Now.Ticks + StaticValues.GetTargetingTime(targetShip != null, targetShip?.CurrentShip.Type,
                        character.CurrentShip.UserShipEquipment);
                    targets.Add(target);
                    client.Send(CommandEnum.TargetOn, target);
                    break;
                case CommandEnum.TargetOff:
                    var untarget = JsonConvert.DeserializeObject<Target>(json);
                    if (world.Targets.TryGetValue(character.Name, out var locked))
                        locked.RemoveAll(t => SameObject(t, untarget));
                    foreach (var module in character.CurrentShip.UserShipEquipment.Where(m => m.IsActiveNow && SameObject(m.Target, untarget)).ToList())
                        ModuleOff(character, module);
                    break;
                case CommandEnum.ModuleOn:
                case CommandEnum.ModuleOff:
                    var request = JsonConvert.DeserializeObject<ShipEquipment>(json);
                    var slot = character.CurrentShip.UserShipEquipment.FirstOrDefault(m => m.SlotId == request.SlotId && m.ItemName == request.ItemName);
                    if (slot == null || slot.Item == null || !StaticValues.IsModuleForActive(slot.Item.Group))
                        break;
                    if (cmd == CommandEnum.ModuleOff)
                        ModuleOff(character, slot);
                    else if (!slot.IsActiveNow)
                    {
                        slot.Target = request.Target;
                        ModuleCycle(place, character, slot);
                    }
                    break;
                case CommandEnum.GetWreckForLoot:
                case CommandEnum.GetContainerForLoot:
                    int id = JsonConvert.DeserializeObject<int>(json);
                    DraggableLoot loot = cmd == CommandEnum.GetWreckForLoot
                        ? place.Wrecks.FirstOrDefault(w => w.Id == id)
                        : place.Containers.FirstOrDefault(c => c.Id == id);
                    world.Flight(character);
                    if (loot == null || !loot.NotOtherOwner(character.Name, character.CurrentShip.Name) || !loot.RangeIsAvailableForLoot(character.X, character.Y))
                        break;
                    world.OpenLoot[character.Name] = loot;
                    client.Send(cmd, loot);
                    break;
                case CommandEnum.ItemFromWreckToCargo:
                case CommandEnum.ItemFromContainerToCargo:
                    if (!world.OpenLoot.TryGetValue(character.Name, out var open) || (open is Wreck) != (cmd == CommandEnum.ItemFromWreckToCargo)
                        || !world.Loot(character, open, JsonConvert.DeserializeObject<CommonItem>(json)))
                        break;
                    client.Send(CommandEnum.GetCargo, world.Cargo(character.CurrentShip));
                    client.Send(open is Wreck ? CommandEnum.GetWreckForLoot : CommandEnum.GetContainerForLoot, open);
                    if (open is Container emptied && emptied.ItemsForLoot.Count == 0)
                    {
                        place.Containers.Remove(emptied);
                        world.OpenLoot.Remove(character.Name);
                        ToPlace(place, CommandEnum.DeleteContainer, emptied.Id, shown => shown.Remove("container:" + emptied.Id));
                    }
                    break;
                case CommandEnum.ItemFromCargoToSpace:
                    var container = world.Jettison(place, character, JsonConvert.DeserializeObject<CommonItem>(json));
                    if (container == null)
                        break;
                    client.Send(CommandEnum.GetCargo, world.Cargo(character.CurrentShip));
                    ToPlace(place, CommandEnum.AddOrUpdateContainer, container, shown => shown.Add("container:" + container.Id));
                    break;
                case CommandEnum.SelfDestruct:
                    Destroyed(place, character);
                    break;
            }
        }

        /// <summary>Launch: the server's own pre-flight check (UnDockBad with the list), else into space at the station.</summary>
        private void Undock(Connection client, Character character)
        {
            var world = _server.World;
            var ship = character.CurrentShip;
            var checks = UndockCheck.InitUndockCheckList(true);
            checks.First(c => c.CheckType == UndockCheck.UndockCheckType.CheckByDockAdmin).CheckIsOk = character.InStation && !world.Rescues.ContainsKey(character.Name);
            UndockCheck.CheckShipSystems(ref checks, ship.UserShipEquipment, ship.Type, ValuesOf(character),
                world.CargoFree(ship) < StaticValues.GetMaxCargoSpace(ship.UserShipEquipment) / 10);
            if (checks.Any(c => !c.CheckIsOk))
            {
                client.Send(CommandEnum.UnDockBad, checks);
                return;
            }
            character.InStation = false;
            world.Land(character);
            world.Flight(character);
            var place = world.PlaceOf(character);
            ToPlace(place, CommandEnum.UnDockOk, Seen(character), shown => shown.Add("ship:" + character.Name), client);
            client.Send(CommandEnum.UnDockOk, character);
            client.Send(CommandEnum.MainShipEquipment, ship.UserShipEquipment);
            client.Send(CommandEnum.MainShipValue, ValuesOf(character));
            client.Send(CommandEnum.GetCargo, world.Cargo(ship));
            ShowPlace(client, place);
        }

        /// <summary>Docking within the station's range (StationZone, as the client checks it); DockOk and the station data as entering the game sends them.</summary>
        private void Dock(Connection client, Character character)
        {
            var world = _server.World;
            var station = world.StationOf(character);
            world.Flight(character);
            if (station == null || !MathHelper.CheckPointOnCircle(station.X, station.Y, character.X, character.Y, StationZone))
            {
                client.Send(CommandEnum.DockBad, MessageEnum.WrongEmpty);
                return;
            }
            var place = world.PlaceOf(character);
            world.Land(character);
            character.InStation = true;
            character.X = station.X;
            character.Y = station.Y;
            character.CurrentShip.CurrentEnergy = StaticValues.GetMaxEnergy(character.CurrentShip.UserShipEquipment);
            ToPlace(place, CommandEnum.DockOk, Seen(character), shown => shown.Remove("ship:" + character.Name), client);
            Shown(client).RemoveWhere(key => key.StartsWith("wreck:"));
            client.Send(CommandEnum.DockOk, character);
            EnterGame(client, character, true);
        }

        /// <summary>The capsule reaches the station: the client hears that the rescue is done and enters the game docked.</summary>
        private void Rescue(Connection client, Character character)
        {
            _server.World.Rescue(character);
            Shown(client).Clear();
            client.Send(CommandEnum.Resurrection, -2);
            EnterGame(client, character);
        }

        /// <summary>Armor at zero: the wreck for everyone at the place; the pilot hears the rescue time.</summary>
        private void Destroyed(World.Place place, Character character)
        {
            var world = _server.World;
            var wreck = world.Destroy(place, character);
            ToViewers(character, CommandEnum.ОtherShipValue, ValuesOf(character), shown => shown.Remove("ship:" + character.Name), false);
            ToPlace(place, CommandEnum.AddWreck, wreck, shown => shown.Add("wreck:" + wreck.Id));
            var pilot = Connection(character);
            pilot?.Send(CommandEnum.MainShipValue, ValuesOf(character));
            if (world.Rescues.TryGetValue(character.Name, out var rescueTime))
                pilot?.Send(CommandEnum.Resurrection, rescueTime);
        }

        /// <summary>
        /// One cycle of an active module on its locked target, paid with the module's energy: a weapon's damage to a ship,
        /// a miner laser's ore from an asteroid, an asteroid scanner's scan. The module stops without energy or target.
        /// </summary>
        private void ModuleCycle(World.Place place, Character character, ShipEquipment module)
        {
            var world = _server.World;
            var ship = character.CurrentShip;
            var equipment = module.Item.ItemEquipment;
            var target = module.Target == null || !world.Targets.TryGetValue(character.Name, out var targets) ? null
                : targets.FirstOrDefault(t => SameObject(t, module.Target) && t.TargetingFinishTime <= DateTime.Now.Ticks);
            bool needsTarget = StaticValues.GetTargetingTypeByEquipmentName(module.Item.Group) != ModuleTargetingTypeEnum.Empty;
            if (ship.CurrentEnergy < equipment.EnergyNeed || needsTarget && (target == null
                || !StaticValues.CheckIsAvailableForStartWorkByTargetType(target.TargetType, module.Item.Group)))
            {
                ModuleOff(character, module);
                return;
            }
            ship.CurrentEnergy -= equipment.EnergyNeed;
            module.IsActiveNow = true;
            module.LastUpdate = DateTime.Now.Ticks;
            SendModules(character);
            var targetShip = target == null ? null : ShipOf(place, target);
            var asteroid = target == null ? null : LootOf(place, target) as Asteroid;
            if (targetShip != null && StaticValues.GetTargetingTypeByEquipmentName(module.Item.Group) == ModuleTargetingTypeEnum.DamageToTarget)
            {
                bool destroyed = World.Damage(targetShip.CurrentShip, equipment.Value);
                ToViewers(targetShip, CommandEnum.ОtherShipValue, ValuesOf(targetShip));
                Connection(targetShip)?.Send(CommandEnum.MainShipValue, ValuesOf(targetShip));
                if (destroyed)
                    Destroyed(place, targetShip);
            }
            else if (asteroid != null && module.Item.Group == ItemGroupEnum.MinerLaser)
            {
                if (world.Mine(place, character, asteroid, equipment.Value, out var floating) == null)
                    ModuleOff(character, module);
                Connection(character)?.Send(CommandEnum.GetCargo, world.Cargo(ship));
                if (floating != null)
                    ToPlace(place, CommandEnum.PartOfAsteroid, floating, shown => shown.Add("asteroid:" + floating.Id));
            }
            else if (asteroid != null && module.Item.Group == ItemGroupEnum.AsteroidScanner)
                Connection(character)?.Send(CommandEnum.Asteroid, asteroid);
        }

        private void ModuleOff(Character character, ShipEquipment module)
        {
            module.IsActiveNow = false;
            module.Target = null;
            SendModules(character);
        }

        /// <summary>The pilot's modules and values to the pilot, the modules to those who see the ship.</summary>
        private void SendModules(Character character)
        {
            var ship = character.CurrentShip;
            Connection(character)?.Send(CommandEnum.MainShipEquipment, ship.UserShipEquipment);
            Connection(character)?.Send(CommandEnum.MainShipValue, ValuesOf(character));
            ToViewers(character, CommandEnum.ОtherShipEquipment,
                new ModulesWithTarget { CharacterName = character.Name, ShipName = ship.Name, SlotsForUpdate = ship.UserShipEquipment }, null, false);
        }

        /// <summary>
        /// The server's clock, each second: the computer-flown ships come back and fly their rounds about the station (a stop at each point),
        /// active modules run their next cycle, the reactors recharge (once a module cycle), rescue capsules reach the station.
        /// </summary>
        private void SpaceClock()
        {
            var world = _server.World;
            lock (world)
            {
                try
                {
                    bool recharge = DateTime.Now >= _nextRecharge;
                    if (recharge)
                        _nextRecharge = DateTime.Now.AddTicks(StaticValues.GetModuleOnFinishTime(0));
                    foreach (var place in world.Places.ToList())
                    {
                        if (place.Bot == null && DateTime.Now >= place.BotReturn)
                        {
                            var bot = world.SpawnBot(place);
                            foreach (var player in _server.PlayersAt(place.SystemId, place.InstanceId))
                                ShowShip(player, bot);
                        }
                        if (place.Bot != null && world.Flight(place.Bot).IsFinishPoint() && DateTime.Now >= place.BotNextCourse)
                        {
                            place.BotNextCourse = DateTime.Now.AddSeconds(15);
                            var station = world.StationAt(place);
                            var waypoint = MathHelper.GetPointOnOrbit(3, station?.X ?? 0, station?.Y ?? 0, 90 * ++place.BotWaypoint);
                            ToViewers(place.Bot, CommandEnum.Move, world.SetCourse(place.Bot, waypoint));
                        }
                        foreach (var pilot in world.ShipsAt(place))
                            foreach (var module in pilot.CurrentShip.UserShipEquipment.Where(m => m.IsActiveNow).ToList())
                                if (world.InSpace(pilot) && StaticValues.GetModuleOnFinishTime(module.LastUpdate) <= DateTime.Now.Ticks)
                                    ModuleCycle(place, pilot, module);
                        if (recharge)
                            foreach (var pilot in world.ShipsAt(place).Where(world.Recharge))
                                Connection(pilot)?.Send(CommandEnum.MainShipValue, ValuesOf(pilot));
                    }
                    foreach (var rescue in world.Rescues.Where(r => r.Value <= DateTime.Now.Ticks).ToList())
                    {
                        var pilot = world.Pilot(rescue.Key);
                        var client = Connection(pilot);
                        if (client == null)
                            world.Rescue(pilot);
                        else
                            Rescue(client, pilot);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("server: space clock: " + ex);
                }
            }
        }

        /// <summary>Everything at the place that the client has not been sent: ships, asteroids, containers, wrecks.</summary>
        private void ShowPlace(Connection client, World.Place place)
        {
            var world = _server.World;
            var shown = Shown(client);
            foreach (var ship in world.ShipsAt(place).Where(s => s != client.Character))
                ShowShip(client, ship);
            client.Send(CommandEnum.GetAsteroids, place.Asteroids.Where(a => shown.Add("asteroid:" + a.Id)).ToList());
            client.Send(CommandEnum.GetContainers, place.Containers.Where(c => shown.Add("container:" + c.Id)).ToList());
            client.Send(CommandEnum.GetWrecks, place.Wrecks.Where(w => shown.Add("wreck:" + w.Id))
                .Select(w => w.GetWreckWithContent(Wreck.WreckContentStatus.WithoutContent)).ToList());
        }

        /// <summary>A ship that the client has not been sent: a pilot's (AddChar) or the computer-flown one (Spawn, hostile), with the rest of its course.</summary>
        private void ShowShip(Connection client, Character ship)
        {
            if (!Shown(client).Add("ship:" + ship.Name))
                return;
            var world = _server.World;
            var course = world.CourseLeft(ship);
            if (world.PlaceOf(ship).Bot == ship)
            {
                client.Send(CommandEnum.Spawn, new SpawnMob { Character = Seen(ship), Ship = ship.CurrentShip });
                client.Send(CommandEnum.UpdateStandingWithChar, new List<string> { ship.Name, ship.CurrentShip.Name, "-1" });
            }
            else
                client.Send(CommandEnum.AddChar, Seen(ship));
            if (course != null)
                client.Send(CommandEnum.Move, course);
        }

        /// <summary>A character as others see it: the name, corporation, place, position and ship (not the login).</summary>
        private static Character Seen(Character character)
        {
            return new Character
            {
                Name = character.Name, CorporationName = character.CorporationName, AvatarId = character.AvatarId, InStation = character.InStation,
                SystemID = character.SystemID, InstanceID = character.InstanceID, X = character.X, Y = character.Y, CurrentShip = character.CurrentShip
            };
        }

        /// <summary>Sends to everyone at the place (but <paramref name="except"/>) and notes what each client has been shown.</summary>
        private void ToPlace(World.Place place, CommandEnum cmd, object data, Action<HashSet<string>> note = null, Connection except = null)
        {
            foreach (var player in _server.PlayersAt(place.SystemId, place.InstanceId).Where(p => p != except))
            {
                player.Send(cmd, data);
                note?.Invoke(Shown(player));
            }
        }

        /// <summary>Sends about a ship to its own pilot (<paramref name="withPilot"/>) and to those whose client has been sent the ship.</summary>
        private void ToViewers(Character ship, CommandEnum cmd, object data, Action<HashSet<string>> note = null, bool withPilot = true)
        {
            foreach (var player in _server.PlayersAt(ship.SystemID, ship.InstanceID))
                if (player.Character == ship ? withPilot : Shown(player).Contains("ship:" + ship.Name))
                {
                    player.Send(cmd, data);
                    if (player.Character != ship)
                        note?.Invoke(Shown(player));
                }
        }

        private HashSet<string> Shown(Connection client) => _shown.GetOrCreateValue(client);

        private Connection Connection(Character character) =>
            _server.PlayersAt(character.SystemID, character.InstanceID).FirstOrDefault(p => p.Character == character);

        private Character ShipOf(World.Place place, Target target) =>
            target.TargetType == SpaceObjectType.PlayerShip || target.TargetType == SpaceObjectType.MobShip
                ? _server.World.ShipsAt(place).FirstOrDefault(s => s.Name == target.CharacterName && s.CurrentShip.Name == target.ShipName)
                : null;

        private static DraggableLoot LootOf(World.Place place, Target target)
        {
            switch (target.TargetType)
            {
                case SpaceObjectType.Asteroid: return place.Asteroids.FirstOrDefault(a => a.Id == target.ObjectId);
                case SpaceObjectType.Wreck: return place.Wrecks.FirstOrDefault(w => w.Id == target.ObjectId);
                case SpaceObjectType.Container: return place.Containers.FirstOrDefault(c => c.Id == target.ObjectId);
                default: return null;
            }
        }

        private static bool SameObject(Target a, Target b) =>
            a != null && b != null && a.TargetType == b.TargetType && a.ObjectId == b.ObjectId
            && (a.CharacterName ?? "") == (b.CharacterName ?? "") && (a.ShipName ?? "") == (b.ShipName ?? "");
    }
}
