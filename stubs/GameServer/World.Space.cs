// Stand-in for the game's servers: space, place by place (a location of a star system): the ships' flights
// (the client's own Move), targets, the computer-flown ship, asteroids, wrecks and containers, with the rules
// of the client's StaticValues, MathHelper and Asteroid.
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;

namespace GameServer
{
    internal sealed partial class World
    {
        /// <summary>Seconds from a ship's destruction until the pilot's rescue capsule reaches the station.</summary>
        internal const int RescueSeconds = 10;

        /// <summary>Seconds until the computer-flown ship of a place comes back after its destruction.</summary>
        private const int BotReturnSeconds = 30;

        /// <summary>What floats at one place and the computer-flown ship there.</summary>
        internal sealed class Place
        {
            internal int SystemId, InstanceId;
            internal Character Bot;
            internal DateTime BotReturn, BotNextCourse;
            internal int BotWaypoint;
            internal readonly List<Asteroid> Asteroids = new List<Asteroid>();
            internal readonly List<Wreck> Wrecks = new List<Wreck>();
            internal readonly List<Container> Containers = new List<Container>();
        }

        private readonly List<Place> _places = new List<Place>();
        private readonly Dictionary<string, Move> _flights = new Dictionary<string, Move>();
        private int _lastSpaceObjectId;

        /// <summary>Each pilot's locked targets, by pilot name.</summary>
        internal readonly Dictionary<string, List<Target>> Targets = new Dictionary<string, List<Target>>();

        /// <summary>Pilots in a rescue capsule, with the time (ticks) when it reaches the station.</summary>
        internal readonly Dictionary<string, long> Rescues = new Dictionary<string, long>();

        /// <summary>The wreck or container each pilot has open for looting.</summary>
        internal readonly Dictionary<string, DraggableLoot> OpenLoot = new Dictionary<string, DraggableLoot>();

        internal IEnumerable<Place> Places => _places;

        /// <summary>The place of a character; made on the first visit with its asteroids and its computer-flown ship.</summary>
        internal Place PlaceOf(Character character)
        {
            var place = _places.FirstOrDefault(p => p.SystemId == character.SystemID && p.InstanceId == character.InstanceID);
            if (place != null)
                return place;
            place = new Place { SystemId = character.SystemID, InstanceId = character.InstanceID };
            var centre = StationOf(character);
            var ores = StaticValues.OtherItemsStatic.Where(i => i.Group == ItemGroupEnum.BaseResource).ToList();
            for (int i = 0; i < 3 && ores.Count > 0; i++)
            {
                var point = MathHelper.GetPointOnOrbit(5, centre?.X ?? 0, centre?.Y ?? 0, 40 + i * 120);
                place.Asteroids.Add(new Asteroid
                {
                    Id = ++_lastSpaceObjectId, X = point.x, Y = point.y, ViewType = i, IsClockwiseRotation = i % 2 == 0,
                    ItemsForLoot = new List<CommonItem> { new CommonItem { ItemName = ores[i % ores.Count].Name, Count = 100, CurrentHP = 100 } }
                });
            }
            _places.Add(place);
            SpawnBot(place);
            return place;
        }

        /// <summary>The computer-flown ship: the first hull of the ship data with the starting fit, some ore in its cargo.</summary>
        internal Character SpawnBot(Place place)
        {
            var start = MathHelper.GetPointOnOrbit(3, StationAt(place)?.X ?? 0, StationAt(place)?.Y ?? 0, 180);
            var bot = new Character { Name = "Drone " + place.SystemId + "-" + place.InstanceId, CorporationName = "Pirates",
                SystemID = place.SystemId, InstanceID = place.InstanceId, X = start.x, Y = start.y };
            bot.CurrentShip = NewShip(bot, StaticValues.ShipStatic[0].ItemShipValue.ItemShipName);
            foreach (var ore in StaticValues.OtherItemsStatic.Where(i => i.Group == ItemGroupEnum.BaseResource))
                Put(Cargo(bot.CurrentShip), ore.Name, 10);
            return place.Bot = bot;
        }

        internal Station StationAt(Place place)
        {
            return Stations.FirstOrDefault(s => s.SystemsID == place.SystemId && s.InstanceID == place.InstanceId);
        }

        /// <summary>The ships flying at the place: the pilots in space (in the game, not in a capsule) and the computer-flown ship.</summary>
        internal List<Character> ShipsAt(Place place)
        {
            var ships = _characters.Where(c => !c.InStation && !Rescues.ContainsKey(c.Name) && !Away.Contains(c.Name)
                                               && c.SystemID == place.SystemId && c.InstanceID == place.InstanceId).ToList();
            if (place.Bot != null)
                ships.Add(place.Bot);
            return ships;
        }

        internal bool InSpace(Character character)
        {
            return !character.InStation && !Rescues.ContainsKey(character.Name);
        }

        /// <summary>The ship's flight, made where the ship is; brought up to now, with the character's position and the ship's angle.</summary>
        internal Move Flight(Character character)
        {
            var ship = character.CurrentShip;
            if (!_flights.TryGetValue(character.Name, out var move))
                _flights.Add(character.Name, move = new Move(character.Name, ship.Name, new Vector2((float)character.X, (float)character.Y),
                    StaticValues.GetMaxSpeed(ship.UserShipEquipment), (float)StaticValues.GetInertia(ship.Type), (float)ship.CurrentAngle,
                    (float)StaticValues.GetAngleVelocity(ship.Type), false));
            move.UpDate();
            character.X = move.CurrentParameter.CurrentPosition.x;
            character.Y = move.CurrentParameter.CurrentPosition.y;
            ship.CurrentAngle = move.CurrentParameter.CurrentAngle;
            return move;
        }

        /// <summary>A new course from where the ship is now (in warp if <paramref name="warp"/>); the client flies it from the same start at the same time.</summary>
        internal SetNewDest SetCourse(Character character, Vector destination, bool warp = false)
        {
            var move = Flight(character);
            var course = new SetNewDest
            {
                Start = move.CurrentParameter.CurrentPosition.Clone(), DestPosition = destination, startAngle = move.CurrentParameter.CurrentAngle,
                StartTime = ServerTime.ToServerTime(DateTime.Now.Ticks), Character = character.Name, ShipName = character.CurrentShip.Name, IsWarping = warp
            };
            move.NewDest = course.Clone();
            return course;
        }

        /// <summary>The rest of the course of a flying ship, for one who sees it for the first time; null when it stands.</summary>
        internal SetNewDest CourseLeft(Character character)
        {
            var move = Flight(character);
            return move.IsFinishPoint() ? null : SetCourse(character, move.CurrentParameter.DestPosition, move.IsWarping);
        }

        internal void Land(Character character)
        {
            _flights.Remove(character.Name);
            Targets.Remove(character.Name);
            OpenLoot.Remove(character.Name);
            foreach (var module in character.CurrentShip.UserShipEquipment)
            {
                module.IsActiveNow = false;
                module.Target = null;
            }
        }

        /// <summary>The reactor's passive energy, up to the ship's maximum; true when the energy rose.</summary>
        internal bool Recharge(Character character)
        {
            var ship = character.CurrentShip;
            int energy = Math.Min(StaticValues.GetMaxEnergy(ship.UserShipEquipment), ship.CurrentEnergy + StaticValues.GetPassiveEnergyCount(ship.Type));
            if (energy <= ship.CurrentEnergy)
                return false;
            ship.CurrentEnergy = energy;
            return true;
        }

        /// <summary>Damage from a module: the shield takes it first, the armor the rest. True when the armor is gone.</summary>
        internal static bool Damage(Ship ship, int damage)
        {
            int toShield = Math.Min(ship.Shield, damage);
            ship.Shield -= toShield;
            ship.Armor = Math.Max(0, ship.Armor - (damage - toShield));
            return ship.Armor == 0;
        }

        /// <summary>The ship is destroyed: its cargo stays in a wreck where it was; a pilot takes to the rescue capsule, a computer-flown ship comes back later.</summary>
        internal Wreck Destroy(Place place, Character character)
        {
            var ship = character.CurrentShip;
            Flight(character);
            var cargo = Cargo(ship);
            var wreck = new Wreck
            {
                Id = ++_lastSpaceObjectId, CharacterName = character.Name, ShipName = ship.Name, ShipType = ship.Type,
                ViewType = StaticValues.GetViewType(ship.Type), X = character.X, Y = character.Y, Rotate = ship.CurrentAngle,
                IsNewObject = true, ItemsForLoot = cargo.ToList()
            };
            cargo.Clear();
            ship.Armor = ship.Shield = 0;
            place.Wrecks.Add(wreck);
            Land(character);
            foreach (var targets in Targets.Values)
                targets.RemoveAll(t => t.CharacterName == character.Name);
            if (character == place.Bot)
            {
                place.Bot = null;
                place.BotReturn = DateTime.Now.AddSeconds(BotReturnSeconds);
            }
            else
                Rescues[character.Name] = DateTime.Now.AddSeconds(RescueSeconds).Ticks;
            return wreck;
        }

        /// <summary>The rescued pilot is docked at the station of the place (or the first one) with the ship repaired.</summary>
        internal void Rescue(Character character)
        {
            Rescues.Remove(character.Name);
            var station = StationOf(character) ?? Stations[0];
            var ship = character.CurrentShip;
            character.InStation = true;
            character.SystemID = station.SystemsID;
            character.InstanceID = station.InstanceID;
            character.X = station.X;
            character.Y = station.Y;
            ship.Armor = StaticValues.GetMaxArmor(ship.Type, ship.UserShipEquipment);
            ship.Shield = StaticValues.GetMaxShield(ship.UserShipEquipment);
            ship.CurrentEnergy = StaticValues.GetMaxEnergy(ship.UserShipEquipment);
        }

        internal Character Pilot(string name)
        {
            return _characters.FirstOrDefault(c => c.Name == name);
        }

        internal double CargoFree(Ship ship)
        {
            var cargo = Cargo(ship);
            return StaticValues.GetEmptyCargoSpace(ship.UserShipEquipment, cargo.Select(i => i.Count).ToList(),
                cargo.Select(i => StaticValues.GetItemFromStaticData(i.ItemName)?.Volume ?? 0).ToList());
        }

        /// <summary>How many of an item the ship's cargo still holds, by the item's volume.</summary>
        internal int CargoRoomFor(Ship ship, string itemName)
        {
            var volume = StaticValues.GetItemFromStaticData(itemName)?.Volume ?? 0;
            return volume > 0 ? (int)Math.Floor(CargoFree(ship) / volume + 1e-9) : 0;
        }

        /// <summary>
        /// One cycle of a miner laser: the part that the laser breaks off the asteroid goes into the cargo, as much as it holds;
        /// the rest floats at the place as a part of the asteroid. Null when the asteroid is empty.
        /// </summary>
        internal Asteroid Mine(Place place, Character character, Asteroid asteroid, int laserValue, out Asteroid floating)
        {
            floating = null;
            var part = asteroid.CreatePartOfAsteroid(laserValue);
            asteroid.ItemsForLoot.RemoveAll(i => i.Count == 0);
            if (asteroid.ItemsForLoot.Count == 0)
                place.Asteroids.Remove(asteroid);
            if (part == null)
                return null;
            var ore = part.ItemsForLoot[0];
            int taken = Math.Min(ore.Count, CargoRoomFor(character.CurrentShip, ore.ItemName));
            if (taken > 0)
                Put(Cargo(character.CurrentShip), ore.ItemName, taken);
            ore.Count -= taken;
            if (ore.Count > 0)
            {
                part.Id = ++_lastSpaceObjectId;
                place.Asteroids.Add(floating = part);
            }
            return part;
        }

        /// <summary>Items thrown out of the cargo float in a new container where the ship is.</summary>
        internal Container Jettison(Place place, Character character, CommonItem item)
        {
            if (!Take(Cargo(character.CurrentShip), item.ItemName, item.Count))
                return null;
            Flight(character);
            var container = new Container
            {
                Id = ++_lastSpaceObjectId, CharacterName = character.Name, ShipName = character.CurrentShip.Name,
                X = character.X, Y = character.Y, IsNewObject = true, ItemsForLoot = new List<CommonItem>()
            };
            Put(container.ItemsForLoot, item.ItemName, item.Count);
            place.Containers.Add(container);
            return container;
        }

        /// <summary>Items from the open wreck or container into the cargo, as many as there are and as the cargo holds.</summary>
        internal bool Loot(Character character, DraggableLoot loot, CommonItem item)
        {
            Flight(character);
            var entry = loot.ItemsForLoot.FirstOrDefault(i => i.ItemName == item.ItemName);
            if (entry == null || !loot.RangeIsAvailableForLoot(character.X, character.Y))
                return false;
            int count = Math.Min(Math.Min(item.Count, entry.Count), CargoRoomFor(character.CurrentShip, item.ItemName));
            if (!Take(loot.ItemsForLoot, item.ItemName, count))
                return false;
            Put(Cargo(character.CurrentShip), item.ItemName, count);
            return true;
        }
    }
}
