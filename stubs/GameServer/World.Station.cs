// Stand-in for the game's servers: the station services of the in-memory world (storage and cargo,
// refining, refuel, repair, fitting, the hangar), with the rules of the client's StaticValues.
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class World
    {
        /// <summary>Moves items between the storage at the character's station and the flown ship's cargo; into the cargo only what its free space holds.</summary>
        internal bool MoveItem(Character character, CommonItem item, bool toCargo)
        {
            var storage = Storage(character);
            var cargo = Cargo(character.CurrentShip);
            var data = StaticValues.GetItemFromStaticData(item.ItemName);
            if (!character.InStation || data == null)
                return false;
            if (toCargo && CargoFree(character.CurrentShip) < item.Count * data.Volume)
                return false;
            if (!Take(toCargo ? storage : cargo, item.ItemName, item.Count))
                return false;
            Put(toCargo ? cargo : storage, item.ItemName, item.Count);
            return true;
        }

        /// <summary>Turns ore from the storage into the materials that its data names, by their percentages.</summary>
        internal bool RefineOre(Character character, CommonItem item)
        {
            var ore = StaticValues.GetItemFromStaticData(item.ItemName)?.ItemOre;
            var storage = Storage(character);
            if (!character.InStation || ore == null || !Take(storage, item.ItemName, item.Count))
                return false;
            foreach (var (material, percent) in new[]
                     {
                         (ore.PrimaryMaterial, ore.PrimaryMaterialPercent), (ore.SecondaryMaterial, ore.SecondaryMaterialPercent),
                         (ore.TertiaryMaterial, ore.TertiaryMaterialPercent), (ore.QuaternaryMaterial, ore.QuaternaryMaterialPercent),
                         (ore.QuinaryMaterial, ore.QuinaryMaterialPercent)
                     })
            {
                int count = (int)(item.Count * percent / 100);
                if (!string.IsNullOrEmpty(material) && count > 0)
                    Put(storage, material, count);
            }
            return true;
        }

        /// <summary>Fuel items from the storage into the tank, one unit of fuel each, as many as the tank takes.</summary>
        internal bool RefuelFromStorage(Character character, CommonItem item)
        {
            var ship = character.CurrentShip;
            int count = Math.Min(item.Count, StaticValues.GetMaxFuel(ship.UserShipEquipment) - ship.CurrentFuel);
            if (!character.InStation || StaticValues.GetItemFromStaticData(item.ItemName)?.Group != ItemGroupEnum.Fuel
                || !Take(Storage(character), item.ItemName, count))
                return false;
            ship.CurrentFuel += count;
            return true;
        }

        /// <summary>Fills the tank (Refill) or repairs the armor to the maximum, one credit a unit; the wallet may go below zero.</summary>
        internal void FillUp(Character character, bool fuel)
        {
            var ship = character.CurrentShip;
            if (!character.InStation)
                return;
            int missing = fuel
                ? StaticValues.GetMaxFuel(ship.UserShipEquipment) - ship.CurrentFuel
                : StaticValues.GetMaxArmor(ship.Type, ship.UserShipEquipment) - ship.Armor;
            if (missing <= 0)
                return;
            if (fuel)
                ship.CurrentFuel += missing;
            else
                ship.Armor += missing;
            character.Wallet -= missing;
        }

        /// <summary>Fits an item from the storage into a free slot of the flown ship that takes it (StaticValues.ItemToSlotIsOk).</summary>
        internal bool Fit(Character character, EquipmentSlot request)
        {
            var ship = character.CurrentShip;
            var item = StaticValues.EquipmentStatic.FirstOrDefault(i => i.Name == request.Item?.Name && i.ItemEquipment != null);
            var slot = ViewSlots(ship.Type).FirstOrDefault(s => s.Id == request.SlotId);
            if (!character.InStation || item == null || slot == null || ship.UserShipEquipment.Any(e => e.SlotId == slot.Id)
                || !StaticValues.ItemToSlotIsOk(item.ItemEquipment.Size, slot.Size, item.Group, slot.Type)
                || !Take(Storage(character), item.Name, 1))
                return false;
            ship.UserShipEquipment.Add(new ShipEquipment { ShipId = ship.Id, SlotId = slot.Id, ItemName = item.Name, CurrentHP = item.MaxHP });
            return true;
        }

        /// <summary>Takes a fitted item out of its slot into the storage; the ship's values keep within the new maxima.</summary>
        internal bool Unfit(Character character, ShipEquipment request)
        {
            var ship = character.CurrentShip;
            var fitted = ship.UserShipEquipment.FirstOrDefault(e => e.SlotId == request.SlotId && e.ItemName == request.ItemName);
            if (!character.InStation || fitted == null)
                return false;
            ship.UserShipEquipment.Remove(fitted);
            Put(Storage(character), fitted.ItemName, 1);
            ship.Armor = Math.Min(ship.Armor, StaticValues.GetMaxArmor(ship.Type, ship.UserShipEquipment));
            ship.Shield = Math.Min(ship.Shield, StaticValues.GetMaxShield(ship.UserShipEquipment));
            ship.CurrentEnergy = Math.Min(ship.CurrentEnergy, StaticValues.GetMaxEnergy(ship.UserShipEquipment));
            ship.CurrentFuel = Math.Min(ship.CurrentFuel, StaticValues.GetMaxFuel(ship.UserShipEquipment));
            return true;
        }

        /// <summary>The character's ships at its station; the flown one, as the client knows it, with SystemID and InstanceID 0.</summary>
        internal List<Ship> Hangar(Character character)
        {
            return Ships(character).Where(s => s == character.CurrentShip
                || s.SystemID == character.SystemID && s.InstanceID == character.InstanceID).ToList();
        }

        /// <summary>The character flies another ship of its hangar; the one left takes the station's place, the new one the dock platform.</summary>
        internal Ship ChangeShip(Character character, int shipId)
        {
            var old = character.CurrentShip;
            var ship = Hangar(character).FirstOrDefault(s => s.Id == shipId && s != old);
            if (!character.InStation || ship == null)
                return null;
            ship.SystemID = ship.InstanceID = 0;
            ship.HangarNumber = old.HangarNumber;
            old.SystemID = character.SystemID;
            old.InstanceID = character.InstanceID;
            character.CurrentShip = ship;
            return ship;
        }

        /// <summary>Renames the flown ship; an empty name keeps the old one.</summary>
        internal void Rename(Character character, string name)
        {
            if (!string.IsNullOrWhiteSpace(name))
                character.CurrentShip.Name = name.Trim();
        }

        /// <summary>
        /// The hull's slots as the equipment screen lists them: per slot kind (SlotTypeForView) in the order of the
        /// hull's data, with the id kind × 1000 + place in the kind's list.
        /// </summary>
        internal static List<StaticValues.ItemSlot> ViewSlots(string shipType)
        {
            List<StaticValues.Slot> slotsFree = null;
            StaticValues.ShipIsHaveFreeSlotForEquip_GetSlots(ref slotsFree, shipType, out var slots, out _);
            var result = new List<StaticValues.ItemSlot>();
            foreach (var slot in slots)
            {
                var kind = slot.Type >= SlotTypeEnum.Weapon1 && slot.Type <= SlotTypeEnum.Weapon5 ? SlotTypeForView.External
                    : slot.Type <= SlotTypeEnum.SlotS9 ? SlotTypeForView.Internal
                    : Enum.TryParse(slot.Type.ToString(), out SlotTypeForView view) ? view : (SlotTypeForView?)null;
                if (kind != null)
                    result.Add(new StaticValues.ItemSlot
                    {
                        Id = (int)kind * 1000 + result.Count(s => s.Id / 1000 == (int)kind),
                        Size = slot.Size,
                        Type = slot.Type
                    });
            }
            return result;
        }
    }
}
