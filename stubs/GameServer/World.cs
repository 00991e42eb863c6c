// Stand-in for the game's servers: the small in-memory world (accounts, characters,
// their ships and stations), seeded from the client's own Resources data.
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class World
    {
        internal const string Version = "v. 0.2.15";

        private readonly Dictionary<string, string> _accounts = new Dictionary<string, string>();
        private readonly List<Character> _characters = new List<Character>();
        private readonly List<Ship> _ships = new List<Ship>();
        private readonly Dictionary<string, List<CommonItem>> _storages = new Dictionary<string, List<CommonItem>>();
        private readonly Dictionary<int, List<CommonItem>> _cargos = new Dictionary<int, List<CommonItem>>();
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
                StartingStock(character);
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
            _ships.Add(ship);
            return ship;
        }

        /// <summary>
        /// What a new pilot finds in the station's storage, from the item data: some ore of each kind, fuel,
        /// a spare module (the last external one of the starting fit, whose slot stays free), a skill chip, a blueprint;
        /// and a second hull in the hangar.
        /// </summary>
        private void StartingStock(Character character)
        {
            var storage = Storage(character);
            foreach (var ore in StaticValues.OtherItemsStatic.Where(i => i.Group == ItemGroupEnum.BaseResource))
                Put(storage, ore.Name, 100);
            var fuel = StaticValues.OtherItemsStatic.FirstOrDefault(i => i.Group == ItemGroupEnum.Fuel);
            if (fuel != null)
                Put(storage, fuel.Name, 5);
            var ship = character.CurrentShip;
            var spare = ship.UserShipEquipment.LastOrDefault(e => StaticValues.IsExternalEquipment(e.Item.Group));
            if (spare != null)
            {
                ship.UserShipEquipment.Remove(spare);
                Put(storage, spare.ItemName, 1);
            }
            var chip = StaticValues.SkillStatic.FirstOrDefault(i => i.Quality == 1);
            if (chip != null)
                Put(storage, chip.Name, 1);
            if (StaticValues.SchemesStatic.Count > 0)
                Put(storage, StaticValues.SchemesStatic[0].Name, 1);
            if (StaticValues.ShipStatic.Count > 1)
            {
                var second = NewShip(character, StaticValues.ShipStatic[1].ItemShipValue.ItemShipName);
                second.SystemID = character.SystemID;
                second.InstanceID = character.InstanceID;
            }
        }

        /// <summary>The character's storage at the station where the character is.</summary>
        internal List<CommonItem> Storage(Character character)
        {
            return Storage(character.Name, character.SystemID, character.InstanceID);
        }

        internal List<CommonItem> Storage(string characterName, int systemId, int instanceId)
        {
            var key = characterName + "#" + systemId + "#" + instanceId;
            if (!_storages.TryGetValue(key, out var items))
                _storages.Add(key, items = new List<CommonItem>());
            return items;
        }

        internal List<CommonItem> Cargo(Ship ship)
        {
            if (!_cargos.TryGetValue(ship.Id, out var items))
                _cargos.Add(ship.Id, items = new List<CommonItem>());
            return items;
        }

        /// <summary>All the character's ships: the one flown and the ones left in hangars.</summary>
        internal List<Ship> Ships(Character character)
        {
            return _ships.Where(s => s.CharacterName == character.Name).ToList();
        }

        /// <summary>Adds items to a list, to the entry of the same item if there is one.</summary>
        internal static void Put(List<CommonItem> items, string itemName, int count)
        {
            var entry = items.FirstOrDefault(i => i.ItemName == itemName);
            if (entry == null)
                items.Add(new CommonItem { ItemName = itemName, Count = count, CurrentHP = StaticValues.GetItemFromStaticData(itemName)?.MaxHP ?? 100 });
            else
                entry.Count += count;
        }

        /// <summary>Takes items from a list; false (and nothing taken) when it holds fewer.</summary>
        internal static bool Take(List<CommonItem> items, string itemName, int count)
        {
            var entry = items.FirstOrDefault(i => i.ItemName == itemName);
            if (entry == null || count <= 0 || entry.Count < count)
                return false;
            entry.Count -= count;
            if (entry.Count == 0)
                items.Remove(entry);
            return true;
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
                var viewSlot = ViewSlots(ship.Type).FirstOrDefault(s => s.Type == slot.Type && equipment.All(e => e.SlotId != s.Id));
                if (item == null || viewSlot == null)
                    continue;
                slotsFree[(int)slot.Type].Count--;
                equipment.Add(new ShipEquipment { ShipId = ship.Id, SlotId = viewSlot.Id, ItemName = item.Name, CurrentHP = item.MaxHP });
            }
            return equipment;
        }

        internal Station StationOf(Character character)
        {
            return Stations.FirstOrDefault(s => s.SystemsID == character.SystemID && s.InstanceID == character.InstanceID);
        }
    }
}
