// Stand-in for the game's servers: the small in-memory world (accounts, characters,
// their ships and stations), seeded from the client's own Resources data.
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed class World
    {
        internal const string Version = "v. 0.2.15";

        private readonly Dictionary<string, string> _accounts = new Dictionary<string, string>();
        private readonly List<Character> _characters = new List<Character>();
        private int _lastShipId;
        internal readonly List<Station> Stations;

        internal World()
        {
            var files = new FileService();
            StaticValues.ShipStatic = files.LoadItemsData("ShipsData");
            StaticValues.EquipmentStatic = files.LoadItemsData("EquipmentsData");
            StaticValues.SkillStatic = files.LoadItemsData("SkillsData");
            StaticValues.OtherItemsStatic = files.LoadItemsData("OtherItems");
            StaticValues.SchemesStatic = files.LoadItemsData("SchemesData");
            Stations = files.LoadStationsData();
        }

        internal bool Register(Login login)
        {
            lock (this)
            {
                if (_accounts.ContainsKey(login.Name))
                    return false;
                _accounts.Add(login.Name, login.Pass);
                return true;
            }
        }

        internal bool IsValid(Login login)
        {
            lock (this)
                return login != null && _accounts.TryGetValue(login.Name ?? string.Empty, out var pass) && pass == login.Pass;
        }

        internal bool HasAccount(string loginName)
        {
            lock (this)
                return _accounts.ContainsKey(loginName ?? string.Empty);
        }

        internal List<Character> CharactersOf(string loginName)
        {
            lock (this)
                return _characters.Where(c => c.LoginName == loginName).ToList();
        }

        internal Character Character(string loginName, string name)
        {
            lock (this)
                return _characters.FirstOrDefault(c => c.LoginName == loginName && c.Name == name);
        }

        /// <summary>A new pilot starts docked at the first station of the map data, in the first hull of the ship data.</summary>
        internal Character CreateCharacter(string loginName, CreateCharacter request)
        {
            lock (this)
            {
                if (_characters.Any(c => string.Equals(c.Name, request.CharacterName, StringComparison.OrdinalIgnoreCase)))
                    return null;
                var station = Stations[0];
                var character = new Character
                {
                    LoginName = loginName,
                    Name = request.CharacterName,
                    AvatarId = request.AvatarId,
                    StartClass = request.StartClass,
                    RaceType = request.RaceType,
                    InStation = true,
                    Wallet = 5000,
                    SystemID = station.SystemsID,
                    InstanceID = station.InstanceID,
                    X = station.X,
                    Y = station.Y,
                    CorporationName = station.Corporation != null ? station.Corporation.Name : string.Empty,
                    CharacterCreateDateTime = DateTime.Now,
                    LastEnterDateTime = DateTime.Now
                };
                character.CurrentShip = NewShip(character, StaticValues.ShipStatic[0].ItemShipValue.ItemShipName);
                _characters.Add(character);
                return character;
            }
        }

        private Ship NewShip(Character owner, string hull)
        {
            var ship = new Ship
            {
                Id = ++_lastShipId,
                CharacterName = owner.Name,
                Name = owner.Name,
                Type = hull,
                PilotAvatarId = owner.AvatarId,
                HangarNumber = _characters.Count(c => c.InStation && c.SystemID == owner.SystemID && c.InstanceID == owner.InstanceID) + 1
            };
            ship.UserShipEquipment = StartingEquipment(ship);
            ship.Armor = StaticValues.GetMaxArmor(hull, ship.UserShipEquipment);
            ship.Shield = StaticValues.GetMaxShield(ship.UserShipEquipment);
            ship.CurrentEnergy = StaticValues.GetMaxEnergy(ship.UserShipEquipment);
            ship.CurrentFuel = StaticValues.GetMaxFuel(ship.UserShipEquipment);
            return ship;
        }

        /// <summary>Each slot of the hull gets the first item of the equipment data that the slot takes.</summary>
        private static List<ShipEquipment> StartingEquipment(Ship ship)
        {
            List<StaticValues.Slot> slotsFree = null;
            StaticValues.ShipIsHaveFreeSlotForEquip_GetSlots(ref slotsFree, ship.Type, out var slots, out _);
            var equipment = new List<ShipEquipment>();
            foreach (var slot in slots)
            {
                var item = StaticValues.EquipmentStatic.FirstOrDefault(i => i.ItemEquipment != null
                    && equipment.All(e => e.ItemName != i.Name)
                    && StaticValues.GetSlotTypeByItemGroup(i.Group, ship.Type, i.ItemEquipment.Size, slotsFree) == slot.Type
                    && i.ItemEquipment.Size <= Math.Max(slot.Size, 1));
                if (item == null)
                    continue;
                slotsFree[(int)slot.Type].Count--;
                equipment.Add(new ShipEquipment { ShipId = ship.Id, SlotId = slot.Id, ItemName = item.Name, CurrentHP = item.MaxHP });
            }
            return equipment;
        }

        internal Station StationOf(Character character)
        {
            return Stations.FirstOrDefault(s => s.SystemsID == character.SystemID && s.InstanceID == character.InstanceID);
        }
    }
}
