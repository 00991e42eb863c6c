/*
 * Holds the game's item catalogs in shared static lists and derives ship and equipment figures
 * from them: slot layouts and sizes, placement of equipment into slots, module targeting rules,
 * and summed stats such as armor, energy, CPU and cargo. Ship-specific lookups scan ShipStatic for
 * the first entry whose ItemShipValue.ItemShipName equals the given ship type and fall back to 0
 * when none matches, so every result depends on what the lists hold at call time. Slot placement
 * is a two-step sequence: ShipIsHaveFreeSlotForEquip_GetSlots builds empty slots plus a free-count
 * list indexed by the numeric value of SlotTypeEnum, then ShipIsHaveFreeSlotForEquip_SetSlots
 * places each equipment entry first-fit and lowers those counts; GetShipSlotsWithEquipment runs
 * both in that order. Helpers that take a ShipEquipment list ignore entries whose Item is null.
 */
namespace SqlAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class StaticValues
    {

        /// <summary>
        /// ItemToSlotIsOk matches this as a substring of SlotTypeEnum names, so any slot type whose
        /// name contains it accepts internal equipment; "RigSlot" does not contain it, so rig slots
        /// never match, and renaming this constant or the enum members changes which slots qualify.
        /// </summary>
        public const string SlotSTypeName = "SlotS";
        /// <summary>
        /// Substring that ItemToSlotIsOk looks for in a slot type's name to accept external
        /// equipment; it matches Weapon1 to Weapon5.
        /// </summary>
        public const string WeaponTypeName = "Weapon";

        /// <summary>
        /// Максимальное количество целей.
        /// </summary>
        public const int MaxTargetCount = 3;                        //Игровой баланс

        /// <summary>
        /// Минимальная дистанция до станции, начиная с которой клиент может начать отправлять запрос на стыковку.
        /// </summary>
        public const double StationDockZoneRadius = 1.07;

        /// <summary>
        /// Общее количество портретов.
        /// </summary>
        public const int PortraitCount = 22;

        /// <summary>
        /// Количество стартовых классов.
        /// </summary>
        public const int StartClassesCount = 6;

        /// <summary>
        /// Pairs a slot type with a number. In the list built by InitSlotCountList, Count starts as
        /// the ship's count for that type and ShipIsHaveFreeSlotForEquip_SetSlots lowers it each
        /// time equipment is placed, so HaveFreeSlot reads it as the number of slots of that type
        /// still free.
        /// </summary>
        public class Slot
        {
            public int Count;
            public SlotTypeEnum Type;
            public Slot(int count, SlotTypeEnum type)
            {
                this.Count = count;
                this.Type = type;
            }
        }

        /// <summary>
        /// One concrete slot on a ship. Id is its 1-based position in the built list, Size is the
        /// largest equipment size it accepts, and Equipment stays null while the slot is free;
        /// GetFreeItemSlot depends on that null to find an open slot.
        /// </summary>
        public class ItemSlot
        {
            public int Id;
            public int Size;
            public SlotTypeEnum Type;
            public ShipEquipment Equipment;

            public ItemSlot()
            {

            }

        }

        /// <summary>
        /// Catalog lists shared by every caller in the process. Ship lookups in this class match
        /// ItemShipValue.ItemShipName rather than Name, while GetItemFromStaticData matches Name.
        /// When two entries match, the first one in list order wins.
        /// </summary>
        public static List<Item> ShipStatic = new List<Item>();
        public static List<Item> SkillStatic = new List<Item>();
        public static List<Item> SchemesStatic = new List<Item>();
        public static List<Item> EquipmentStatic = new List<Item>();
        public static List<Item> BaseSourceStatic = new List<Item>();
        public static List<Item> MaterialStatic = new List<Item>();
        /// <summary>
        /// Все остальные объекты.
        /// </summary>
        public static List<Item> OtherItemsStatic = new List<Item>();
        public static List<Agent> AgentsStatic = new List<Agent>();

        #region Time

        /// <summary>
        /// The finish time is startTime plus whatever EquipmentSlot.GetCooldownTime returns for the
        /// literal argument passed here. The start time is only shifted, so its units carry through
        /// to the result.
        /// </summary>
        public static long GetModuleOnFinishTime(long startTime)
        {
            return startTime + EquipmentSlot.GetCooldownTime("TEST");
        }

        #endregion

        #region Value

        /// <summary>
        /// Takes the first EquipmentStatic entry with exactly this name. It returns
        /// ItemEquipment.Value when valueNumber is 1 and Value2 when it is 2. An unknown name, or
        /// any other valueNumber, gives 0, and callers cannot tell that apart from a stored zero.
        /// </summary>
        public static int GetEquipmentValues(string itemName, int valueNumber)
        {
            var equipment = EquipmentStatic.FirstOrDefault(item => item.Name == itemName);
            if (equipment == null) return 0;

            if (valueNumber == 1)
            {
                return equipment.ItemEquipment.Value;
            }
            if (valueNumber == 2)
            {
                 return equipment.ItemEquipment.Value2;
            }
            return 0;
        }

        #endregion

        #region Slot

        /// <summary>
        /// Builds one ItemSlot per slot unit, in the order SlotS1 to SlotS9, then Weapon1 to
        /// Weapon5, then RigSlot, with Ids numbered from 1 across all types. Example: a ship with
        /// SlotS1 = 2 and Weapon2 = 1 gets Ids 1 and 2 of type SlotS1 and Id 3 of type Weapon2.
        /// Size and Equipment are left at their defaults, the Drive, Sensor, LifeSupportSystem,
        /// Armor and CPU types are not included, and an unknown ship yields an empty list.
        /// </summary>
        public static List<ItemSlot> GetSlotTypeCountByShipType(string shipType)
        {
            List<ItemSlot> returnList = new List<ItemSlot>();
            // count passes the number of slots made so far from one call to the next, so the call
            // order fixes both the order of the list and the Ids.
            int count = 0;
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS1, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS2, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS3, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS4, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS5, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS6, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS7, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS8, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.SlotS9, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.Weapon1, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.Weapon2, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.Weapon3, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.Weapon4, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.Weapon5, returnList, count);
            count = CreateNewSlotsForType(shipType, SlotTypeEnum.RigSlot, returnList, count);
            return returnList;
        }

        /// <summary>
        /// Appends as many slots as GetSlotCountByType reports for this type, with Ids slotId+1
        /// onward. It returns slotId advanced by the number it appended, so the next call continues
        /// the numbering. The loop condition calls GetSlotCountByType again on each pass, so every
        /// iteration rescans ShipStatic.
        /// </summary>
        private static int CreateNewSlotsForType(string shipType, SlotTypeEnum slotType, List<ItemSlot> slots, int slotId)
        {
            int typeCount = 0;
            while (typeCount < GetSlotCountByType(shipType, slotType))
            {
                // slotId counts slots already created, so the new slot takes the next Id; the
                // first slot overall gets Id 1.
                slots.Add(new ItemSlot
                {
                    Id = slotId + 1,
                    Type = slotType
                });
                typeCount++;
                slotId++;
            }
            return slotId;
        }

        /// <summary>
        /// For numbered slot types the size is the number in the name and is the same for every
        /// ship: SlotS3 and Weapon3 both give 3. Only Drive, Sensor, LifeSupportSystem, Armor and
        /// CPU read the ship record, and they use the same fields that GetSlotCountByType returns
        /// as counts. RigSlot, Empty, and any type on an unknown ship give 0.
        /// </summary>
        public static int GetSlotSize(string shipType, SlotTypeEnum slotType)
        {
            switch (slotType)
            {
                case SlotTypeEnum.SlotS1:
                case SlotTypeEnum.Weapon1:
                    return 1;
                case SlotTypeEnum.SlotS2:
                case SlotTypeEnum.Weapon2:
                    return 2;
                case SlotTypeEnum.SlotS3:
                case SlotTypeEnum.Weapon3:
                    return 3;
                case SlotTypeEnum.SlotS4:
                case SlotTypeEnum.Weapon4:
                    return 4;
                case SlotTypeEnum.SlotS5:
                case SlotTypeEnum.Weapon5:
                    return 5;
                case SlotTypeEnum.SlotS6:
                    return 6;
                case SlotTypeEnum.SlotS7:
                    return 7;
                case SlotTypeEnum.SlotS8:
                    return 8;
                case SlotTypeEnum.SlotS9:
                    return 9;
            }

            // Reached only for the types the first switch does not handle, so ShipStatic is
            // scanned only for the fixed-system types.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipType);
            if (shipItem != null)
            {
                switch (slotType)
                {
                    case SlotTypeEnum.Drive:
                        return shipItem.ItemShipValue.Drive;
                    case SlotTypeEnum.Sensor:
                        return shipItem.ItemShipValue.Sensors;
                    case SlotTypeEnum.LifeSupportSystem:
                        return shipItem.ItemShipValue.LifeSupportingSystem;
                    case SlotTypeEnum.Armor:
                        return shipItem.ItemShipValue.Armor;
                    case SlotTypeEnum.CPU:
                        return shipItem.ItemShipValue.CPU;
                }
            }

            return 0;
        }

        /// <summary>
        /// Picks the smallest slot type that still has a free count. Candidates start at the type
        /// numbered equipmentSize and go upward, so a larger slot is used only when every smaller
        /// fitting one is taken. Weapons and support modules search Weapon1 to Weapon5, and
        /// everything else searches SlotS1 to SlotS9. Example: an internal size-3 item with SlotS3
        /// count 0 and SlotS4 count 1 returns SlotS4. A size outside 1 to 5 for weapons or 1 to 9
        /// otherwise, or no free candidate, gives Empty. slotFreeCountList is indexed by the enum's
        /// numeric value, so it must be laid out as InitSlotCountList builds it.
        /// </summary>
        public static SlotTypeEnum HaveFreeSlot(List<Slot> slotFreeCountList, string shipType, ItemGroupEnum group, int equipmentSize, bool isWeaponAndSupport)
        {
            if (isWeaponAndSupport)
            {
                // GetSlotSize returns n for Weapon n and SlotS n, so every candidate listed in a
                // case already passes the size test in IsFreeSlot, and the choice rests on the
                // free counts alone.
                switch (equipmentSize)
                {
                    case 1:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon1), equipmentSize, (int)SlotTypeEnum.Weapon1)) return SlotTypeEnum.Weapon1;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon2), equipmentSize, (int)SlotTypeEnum.Weapon2)) return SlotTypeEnum.Weapon2;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon3), equipmentSize, (int)SlotTypeEnum.Weapon3)) return SlotTypeEnum.Weapon3;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon4), equipmentSize, (int)SlotTypeEnum.Weapon4)) return SlotTypeEnum.Weapon4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon5), equipmentSize, (int)SlotTypeEnum.Weapon5)) return SlotTypeEnum.Weapon5;
                        break;
                    case 2:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon2), equipmentSize, (int)SlotTypeEnum.Weapon2)) return SlotTypeEnum.Weapon2;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon3), equipmentSize, (int)SlotTypeEnum.Weapon3)) return SlotTypeEnum.Weapon3;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon4), equipmentSize, (int)SlotTypeEnum.Weapon4)) return SlotTypeEnum.Weapon4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon5), equipmentSize, (int)SlotTypeEnum.Weapon5)) return SlotTypeEnum.Weapon5;
                        break;
                    case 3:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon3), equipmentSize, (int)SlotTypeEnum.Weapon3)) return SlotTypeEnum.Weapon3;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon4), equipmentSize, (int)SlotTypeEnum.Weapon4)) return SlotTypeEnum.Weapon4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon5), equipmentSize, (int)SlotTypeEnum.Weapon5)) return SlotTypeEnum.Weapon5;
                        break;
                    case 4:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon4), equipmentSize, (int)SlotTypeEnum.Weapon4)) return SlotTypeEnum.Weapon4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon5), equipmentSize, (int)SlotTypeEnum.Weapon5)) return SlotTypeEnum.Weapon5;
                        break;
                    case 5:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.Weapon5), equipmentSize, (int)SlotTypeEnum.Weapon5)) return SlotTypeEnum.Weapon5;
                        break;
                }
            }
            else
            {
                switch (equipmentSize)
                {
                    case 1:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS1), equipmentSize, (int)SlotTypeEnum.SlotS1)) return SlotTypeEnum.SlotS1;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS2), equipmentSize, (int)SlotTypeEnum.SlotS2)) return SlotTypeEnum.SlotS2;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS3), equipmentSize, (int)SlotTypeEnum.SlotS3)) return SlotTypeEnum.SlotS3;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS4), equipmentSize, (int)SlotTypeEnum.SlotS4)) return SlotTypeEnum.SlotS4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS5), equipmentSize, (int)SlotTypeEnum.SlotS5)) return SlotTypeEnum.SlotS5;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS6), equipmentSize, (int)SlotTypeEnum.SlotS6)) return SlotTypeEnum.SlotS6;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS7), equipmentSize, (int)SlotTypeEnum.SlotS7)) return SlotTypeEnum.SlotS7;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 2:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS2), equipmentSize, (int)SlotTypeEnum.SlotS2)) return SlotTypeEnum.SlotS2;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS3), equipmentSize, (int)SlotTypeEnum.SlotS3)) return SlotTypeEnum.SlotS3;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS4), equipmentSize, (int)SlotTypeEnum.SlotS4)) return SlotTypeEnum.SlotS4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS5), equipmentSize, (int)SlotTypeEnum.SlotS5)) return SlotTypeEnum.SlotS5;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS6), equipmentSize, (int)SlotTypeEnum.SlotS6)) return SlotTypeEnum.SlotS6;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS7), equipmentSize, (int)SlotTypeEnum.SlotS7)) return SlotTypeEnum.SlotS7;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 3:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS3), equipmentSize, (int)SlotTypeEnum.SlotS3)) return SlotTypeEnum.SlotS3;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS4), equipmentSize, (int)SlotTypeEnum.SlotS4)) return SlotTypeEnum.SlotS4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS5), equipmentSize, (int)SlotTypeEnum.SlotS5)) return SlotTypeEnum.SlotS5;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS6), equipmentSize, (int)SlotTypeEnum.SlotS6)) return SlotTypeEnum.SlotS6;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS7), equipmentSize, (int)SlotTypeEnum.SlotS7)) return SlotTypeEnum.SlotS7;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 4:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS4), equipmentSize, (int)SlotTypeEnum.SlotS4)) return SlotTypeEnum.SlotS4;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS5), equipmentSize, (int)SlotTypeEnum.SlotS5)) return SlotTypeEnum.SlotS5;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS6), equipmentSize, (int)SlotTypeEnum.SlotS6)) return SlotTypeEnum.SlotS6;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS7), equipmentSize, (int)SlotTypeEnum.SlotS7)) return SlotTypeEnum.SlotS7;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 5:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS5), equipmentSize, (int)SlotTypeEnum.SlotS5)) return SlotTypeEnum.SlotS5;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS6), equipmentSize, (int)SlotTypeEnum.SlotS6)) return SlotTypeEnum.SlotS6;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS7), equipmentSize, (int)SlotTypeEnum.SlotS7)) return SlotTypeEnum.SlotS7;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 6:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS6), equipmentSize, (int)SlotTypeEnum.SlotS6)) return SlotTypeEnum.SlotS6;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS7), equipmentSize, (int)SlotTypeEnum.SlotS7)) return SlotTypeEnum.SlotS7;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 7:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS7), equipmentSize, (int)SlotTypeEnum.SlotS7)) return SlotTypeEnum.SlotS7;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 8:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS8), equipmentSize, (int)SlotTypeEnum.SlotS8)) return SlotTypeEnum.SlotS8;
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                    case 9:
                        if (IsFreeSlot(slotFreeCountList, GetSlotSize(shipType, SlotTypeEnum.SlotS9), equipmentSize, (int)SlotTypeEnum.SlotS9)) return SlotTypeEnum.SlotS9;
                        break;
                }
            }
            return SlotTypeEnum.Empty;
        }

        public static bool IsFreeSlot(List<Slot> slotsFreeCount, int slotSize, int equipmentSize, int slotTypeIndex)
        {
            // The size test runs first and && short-circuits, so the list is indexed only when the
            // size fits. An index past the end of slotsFreeCount throws
            // ArgumentOutOfRangeException from the indexer. A count of zero or below means no free
            // slot.
            if (slotSize >= equipmentSize && slotsFreeCount[slotTypeIndex].Count > 0) return true;
            return false;
        }

        #endregion

        #region Cabin

        /// <summary>
        /// Counts every equipment entry whose item group is Cabin. Entries without an Item are
        /// skipped.
        /// </summary>
        public static int GetTotalCountOfCabin(List<ShipEquipment> shipEquipment)
        {
            return shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.Cabin).Count();
        }

        public static int GetCountOfFreeCabin(List<ShipEquipment> shipEquipment, int passengersOnCabinCount)
        {
            // The subtraction is not clamped, so more passengers than cabins gives a negative
            // number. Example: 3 cabins and 5 passengers give -2.
            return GetTotalCountOfCabin(shipEquipment) - passengersOnCabinCount;
        }

        #endregion

        #region Hangar

        /// <summary>
        /// Returns 21 Slot entries in the order Empty, SlotS1 to SlotS9, Weapon1 to Weapon5,
        /// RigSlot, Drive, Sensor, LifeSupportSystem, Armor, CPU, each holding the ship's count for
        /// that type. Callers index this list by (int)SlotTypeEnum and cast positions back to
        /// SlotTypeEnum, so this order must match the enum's numeric values. For an unknown ship
        /// every count stays 0.
        /// </summary>
        public static List<Slot> InitSlotCountList(string shipType)
        {
            List<Slot> slots = new List<Slot>
            {
                new Slot(0, SlotTypeEnum.Empty),
                new Slot(0, SlotTypeEnum.SlotS1),
                new Slot(0, SlotTypeEnum.SlotS2),
                new Slot(0, SlotTypeEnum.SlotS3),
                new Slot(0, SlotTypeEnum.SlotS4),
                new Slot(0, SlotTypeEnum.SlotS5),
                new Slot(0, SlotTypeEnum.SlotS6),
                new Slot(0, SlotTypeEnum.SlotS7),
                new Slot(0, SlotTypeEnum.SlotS8),
                new Slot(0, SlotTypeEnum.SlotS9),
                new Slot(0, SlotTypeEnum.Weapon1),
                new Slot(0, SlotTypeEnum.Weapon2),
                new Slot(0, SlotTypeEnum.Weapon3),
                new Slot(0, SlotTypeEnum.Weapon4),
                new Slot(0, SlotTypeEnum.Weapon5),
                new Slot(0, SlotTypeEnum.RigSlot),
                new Slot(0, SlotTypeEnum.Drive),
                new Slot(0, SlotTypeEnum.Sensor),
                new Slot(0, SlotTypeEnum.LifeSupportSystem),
                new Slot(0, SlotTypeEnum.Armor),
                new Slot(0, SlotTypeEnum.CPU)
            };

            // i starts at 0 and is pre-incremented, so the first write lands on index 1 (SlotS1)
            // and the Empty entry always keeps count 0. Each line's type must match the type at
            // its position; for example, the tenth write goes to index 10, which is Weapon1.
            int i = 0;
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS1);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS2);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS3);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS4);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS5);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS6);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS7);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS8);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.SlotS9);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Weapon1);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Weapon2);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Weapon3);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Weapon4);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Weapon5);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.RigSlot);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Drive);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Sensor);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.LifeSupportSystem);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.Armor);
            slots[++i].Count = GetSlotCountByType(shipType, SlotTypeEnum.CPU);
            return slots;
        }

        /// <summary>
        /// Whatever list slotsFreeCount held is discarded and replaced by a fresh InitSlotCountList
        /// result. The method then walks the positions in order and creates one empty ItemSlot per
        /// counted slot, with Ids from 1, Size from GetSlotSize and Type taken from the position.
        /// On return, slotsCount is one more than the number of slots created, which is the next
        /// unused Id.
        /// </summary>
        public static void ShipIsHaveFreeSlotForEquip_GetSlots(ref List<Slot> slotsFreeCount, string shipType, out List<ItemSlot> itemSlotList, out int slotsCount)
        {
            itemSlotList = new List<ItemSlot>();
            slotsFreeCount = InitSlotCountList(shipType);
            slotsCount = 1;
            for (int slotListIndex = 0; slotListIndex < slotsFreeCount.Count; slotListIndex++)
            {
                for (int i = 0; i < slotsFreeCount[slotListIndex].Count; i++)
                {
                    // RigSlot entries get Size 0 here, because GetSlotSize has no case for them.
                    itemSlotList.Add(new ItemSlot
                    {
                        Id = slotsCount,
                        Equipment = null,
                        Size = GetSlotSize(shipType, (SlotTypeEnum)slotListIndex),
                        Type = (SlotTypeEnum)slotListIndex
                    });
                    slotsCount++;
                    // Drive, Sensor, LifeSupportSystem, Armor and CPU get at most one ItemSlot
                    // even when the ship's field is larger, because that field also serves as the
                    // slot's size. Example: Drive = 3 yields a single Drive slot of size 3.
                    if (IsOneSlotForShip((SlotTypeEnum)slotListIndex)) break;
                }
            }
        }

        /// <summary>
        /// Places equipment in list order, first come first served. For each entry with an Item it
        /// picks a slot type through GetSlotTypeByItemGroup, takes the first unoccupied ItemSlot of
        /// that type that is large enough, marks it occupied and lowers that type's free count.
        /// Example: two size-2 internal items on a ship with one SlotS2 and one SlotS3 land in
        /// SlotS2 and then SlotS3. Both lists are changed in place through their elements, and
        /// neither reference is reassigned.
        /// </summary>
        public static void ShipIsHaveFreeSlotForEquip_SetSlots(ref List<Slot> slotsFreeCount, string shipType, ref List<ItemSlot> itemSlotList, List<ShipEquipment> shipEquipment)
        {
            for (int k = 1; k <= shipEquipment.Count; k++)
            {
                var slot = (k - 1) < shipEquipment.Count ? shipEquipment[k - 1] : null;
                var type = SlotTypeEnum.Empty;
                if (slot != null && k <= shipEquipment.Count && slot.Item != null)
                {
                    // For fixed-system groups the type comes only from the ship's size field, not
                    // from the free counts. A second drive therefore still gets type Drive, but
                    // then finds no unoccupied Drive slot and stays unplaced.
                    type = GetSlotTypeByItemGroup(slot.Item.Group, shipType, slot.Item.ItemEquipment.Size, slotsFreeCount);
                    // A type of Empty finds nothing here, because the Empty position always has
                    // count 0 and no ItemSlot of type Empty is ever created.
                    var itemSlot = GetFreeItemSlot(itemSlotList, type, slot);
                    if (itemSlot != null)
                    {
                        // The count drops only when a slot was actually found, so an item that
                        // cannot be placed uses no capacity. The lower count is what makes
                        // HaveFreeSlot send the next item of the same size to a larger type.
                        slotsFreeCount[(int)type].Count--;
                        itemSlot.Equipment = slot;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a group to the first slot type of its family without looking at any ship.
        /// Fixed-system groups map to their own type, external groups to Weapon1, internal groups
        /// to SlotS1, and any other group, including RigSlot, to Empty.
        /// </summary>
        public static SlotTypeEnum GetSlotTypeForItemGroup(ItemGroupEnum group)
        {
            switch (group)
            {
                case ItemGroupEnum.Armor:
                    return SlotTypeEnum.Armor;
                case ItemGroupEnum.CPU:
                    return SlotTypeEnum.CPU;
                case ItemGroupEnum.Drive:
                    return SlotTypeEnum.Drive;
                case ItemGroupEnum.LifeSupportSystem:
                    return SlotTypeEnum.LifeSupportSystem;
                case ItemGroupEnum.Sensor:
                    return SlotTypeEnum.Sensor;
            }

            if (IsExternalEquipment(group))
            {
                return SlotTypeEnum.Weapon1;
            }
            else if (IsInternalEquipment(group))
            {
                return SlotTypeEnum.SlotS1;
            }
            return SlotTypeEnum.Empty;
        }

        /// <summary>
        /// Unlike GetSlotTypeForItemGroup, the answer here depends on the ship and on the free
        /// counts. A fixed-system group gets its own type only if the ship's field for it is at
        /// least itemSize; for example, a Drive field of 2 and an item size of 3 give Empty. Other
        /// groups go through HaveFreeSlot, and groups that are neither external nor internal stay
        /// Empty.
        /// </summary>
        public static SlotTypeEnum GetSlotTypeByItemGroup(ItemGroupEnum group, string shipType, int itemSize, List<Slot> slotsFreeCount)
        {
            SlotTypeEnum type = SlotTypeEnum.Empty;
            switch (group)
            {
                case ItemGroupEnum.Drive:
                    type = GetSlotSize(shipType, SlotTypeEnum.Drive) >= itemSize ? SlotTypeEnum.Drive : SlotTypeEnum.Empty;
                    break;
                case ItemGroupEnum.Sensor:
                    type = GetSlotSize(shipType, SlotTypeEnum.Sensor) >= itemSize ? SlotTypeEnum.Sensor : SlotTypeEnum.Empty;
                    break;
                case ItemGroupEnum.LifeSupportSystem:
                    type = GetSlotSize(shipType, SlotTypeEnum.LifeSupportSystem) >= itemSize ? SlotTypeEnum.LifeSupportSystem : SlotTypeEnum.Empty;
                    break;
                case ItemGroupEnum.Armor:
                    type = GetSlotSize(shipType, SlotTypeEnum.Armor) >= itemSize ? SlotTypeEnum.Armor : SlotTypeEnum.Empty;
                    break;
                case ItemGroupEnum.CPU:
                    type = GetSlotSize(shipType, SlotTypeEnum.CPU) >= itemSize ? SlotTypeEnum.CPU : SlotTypeEnum.Empty;
                    break;
                default:
                    if (IsExternalEquipment(group))
                    {
                        type = HaveFreeSlot(slotsFreeCount, shipType, group, itemSize, true);
                    }
                    else if (IsInternalEquipment(group))
                    {
                        type = HaveFreeSlot(slotsFreeCount, shipType, group, itemSize, false);
                    }
                    break;
            }
            return type;
        }

        /// <summary>
        /// Checks size first, then family. A fixed-system group needs the slot type of the same
        /// name, an external group needs a slot type whose name contains WeaponTypeName, and an
        /// internal group needs one whose name contains SlotSTypeName. Example: a size-2
        /// LaserWeapon into a size-3 Weapon3 gives true, and into SlotS3 gives false. Every group
        /// fails for RigSlot.
        /// </summary>
        public static bool ItemToSlotIsOk(int itemSize, int slotSize, ItemGroupEnum itemGroup, SlotTypeEnum slotType)
        {
            if (itemSize > slotSize)
            {
                return false;
            }

            switch (itemGroup)
            {
                case ItemGroupEnum.Drive:
                case ItemGroupEnum.LifeSupportSystem:
                case ItemGroupEnum.Armor:
                case ItemGroupEnum.Sensor:
                case ItemGroupEnum.CPU:
                    // Works by parsing the slot type's name as an ItemGroupEnum, so it relies on
                    // both enums sharing the names Drive, Sensor, LifeSupportSystem, Armor and
                    // CPU. A slot name with no matching group parses to Error, which never equals
                    // these groups.
                    return itemGroup == ConvertGroupStringToEnum(slotType.ToString());
                default:
                    if (IsExternalEquipment(itemGroup) && slotType.ToString().Contains(WeaponTypeName))
                    {
                        return true;
                    }

                    if (IsInternalEquipment(itemGroup) && slotType.ToString().Contains(SlotSTypeName))
                    {
                        return true;
                    }
                    return false;
            }
        }

        /// <summary>
        /// Enum.Parse is called case-insensitively, so "drive" and "Drive" give the same value. Any
        /// exception, including those from null or unrecognised text, is swallowed and yields
        /// ItemGroupEnum.Error.
        /// </summary>
        public static ItemGroupEnum ConvertGroupStringToEnum(string groupName)
        {
            try
            {
                return (ItemGroupEnum)Enum.Parse(typeof(ItemGroupEnum), groupName, true);
            }
            catch
            {
                return ItemGroupEnum.Error;
            }
        }

        /// <summary>
        /// Uses the same parsing rules as ConvertGroupStringToEnum, but a failure falls back to
        /// SlotTypeEnum.Empty, so a bad name cannot be told apart from the real Empty type.
        /// </summary>
        public static SlotTypeEnum ConvertSlotTypeStringToEnum(string slotTypeName)
        {
            try
            {
                return (SlotTypeEnum)Enum.Parse(typeof(SlotTypeEnum), slotTypeName, true);
            }
            catch
            {
                return SlotTypeEnum.Empty;
            }
        }

        /// <summary>
        /// Слот принадлежит только кораблю, одежда или состановка определённого вида экипировки в этот слот не возможны.
        /// </summary>
        /// <param name="slotType"></param>
        /// <returns></returns>
        public static bool IsOneSlotForShip(SlotTypeEnum slotType)
        {
            // ShipIsHaveFreeSlotForEquip_GetSlots uses this test to stop after one ItemSlot for
            // these five types.
            switch (slotType)
            {
                case SlotTypeEnum.Drive:
                case SlotTypeEnum.Sensor:
                case SlotTypeEnum.LifeSupportSystem:
                case SlotTypeEnum.Armor:
                case SlotTypeEnum.CPU:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null when the equipment has no ItemEquipment. Otherwise it returns the first
        /// slot in list order that has the requested type, holds no equipment and has a Size at
        /// least the item's size, or null if none does. The list is built in Id order, so lower Ids
        /// fill first. slot.Item must be non-null.
        /// </summary>
        public static ItemSlot GetFreeItemSlot(List<ItemSlot> itemSlotList, SlotTypeEnum slotType, ShipEquipment slot)
        {
            if (slot.Item.ItemEquipment == null)
            {
                return null;
            }

            return itemSlotList.FirstOrDefault(item
                   => item.Type == slotType
                   && item.Equipment == null
                   && item.Size >= slot.Item.ItemEquipment.Size);
        }

        /// <summary>
        /// The two calls must run in this order, because the first builds the slot list and the
        /// free-count list that the second fills. The returned list holds every slot of the ship,
        /// with free ones keeping Equipment null; the next-Id output is not used.
        /// </summary>
        public static List<ItemSlot> GetShipSlotsWithEquipment(List<ShipEquipment> shipEquipment, string shipType)
        {
            int count;
            List<Slot> slotsFreeCount = null;
            List<ItemSlot> itemSlotList = null;
            ShipIsHaveFreeSlotForEquip_GetSlots(ref slotsFreeCount, shipType, out itemSlotList, out count);
            ShipIsHaveFreeSlotForEquip_SetSlots(ref slotsFreeCount, shipType, ref itemSlotList, shipEquipment);
            return itemSlotList;
        }

        #endregion

        #region Checker

        /// <summary>
        /// Проверка, можно ли to группу одеть в шип.
        /// </summary>
        /// <param name="group">группа.</param>
        public static bool IsEquipmentForShipByGroup(ItemGroupEnum group)
        {
            // Accepts the five fixed-system groups, RigSlot, and every group that
            // IsExternalEquipment or IsInternalEquipment accepts; any other group gives false.
            switch (group)
            {
                case ItemGroupEnum.Drive:
                case ItemGroupEnum.LifeSupportSystem:
                case ItemGroupEnum.Armor:
                case ItemGroupEnum.Sensor:
                case ItemGroupEnum.CPU:
                case ItemGroupEnum.RigSlot:
                    return true;
            }

            if (IsExternalEquipment(group))
            {
                return true;
            }
            else if (IsInternalEquipment(group))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Проверка, можно ли to группу одеть вмести кораблём.
        /// </summary>
        /// <param name="group">группа.</param>
        public static bool IsExternalEquipment(ItemGroupEnum group)
        {
            // These five groups are the ones HaveFreeSlot and ItemToSlotIsOk route to Weapon
            // slots.
            switch (group)
            {
                case ItemGroupEnum.LaserWeapon:
                case ItemGroupEnum.MinerLaser:
                case ItemGroupEnum.SupportShieldRecharger:
                case ItemGroupEnum.TractorBeam:
                case ItemGroupEnum.ShieldDisruptor:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Внутренние группы.
        /// </summary>
        /// <param name="group">группа.</param>
        public static bool IsInternalEquipment(ItemGroupEnum group)
        {
            // These ten groups go into SlotS slots. Cabin is among them, so the cabins counted by
            // GetTotalCountOfCabin take up internal slots.
            switch (group)
            {
                case ItemGroupEnum.CargoSlot:
                case ItemGroupEnum.EnergyGenerator:
                case ItemGroupEnum.FuelTank:
                case ItemGroupEnum.ShieldGenerator:
                case ItemGroupEnum.ShieldRecharger:
                case ItemGroupEnum.Capacitor:
                case ItemGroupEnum.WreckAnalyzer:
                case ItemGroupEnum.AsteroidScanner:
                case ItemGroupEnum.Cabin:
                case ItemGroupEnum.DataReader:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Можно ли использовать модуль.
        /// </summary>
        /// <param name="group">группа.</param>
        public static bool IsModuleForActive(ItemGroupEnum group)
        {
            // Covers all five external groups plus the internal ShieldRecharger, WreckAnalyzer,
            // AsteroidScanner and DataReader. ShieldRecharger has no targeting type, so
            // CheckIsAvailableForStartWorkByTargetType lets it start on any object.
            switch (group)
            {
                case ItemGroupEnum.ShieldRecharger:
                case ItemGroupEnum.LaserWeapon:
                case ItemGroupEnum.MinerLaser:
                case ItemGroupEnum.SupportShieldRecharger:
                case ItemGroupEnum.TractorBeam:
                case ItemGroupEnum.WreckAnalyzer:
                case ItemGroupEnum.AsteroidScanner:
                case ItemGroupEnum.ShieldDisruptor:
                case ItemGroupEnum.DataReader:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Определение типа таргетинга.
        /// </summary>
        /// <param name="itemGroup">группа.</param>
        public static ModuleTargetingTypeEnum GetTargetingTypeByEquipmentName(ItemGroupEnum itemGroup)
        {
            // Returns damage for LaserWeapon, MinerLaser and ShieldDisruptor, and support for
            // SupportShieldRecharger, TractorBeam, WreckAnalyzer, AsteroidScanner and DataReader.
            // Any other group gets Empty, which the target check treats as having no restriction.
            switch (itemGroup)
            {
                case ItemGroupEnum.LaserWeapon:
                case ItemGroupEnum.MinerLaser:
                case ItemGroupEnum.ShieldDisruptor:
                    return ModuleTargetingTypeEnum.DamageToTarget;
                case ItemGroupEnum.SupportShieldRecharger:
                case ItemGroupEnum.TractorBeam:
                case ItemGroupEnum.WreckAnalyzer:
                case ItemGroupEnum.AsteroidScanner:
                case ItemGroupEnum.DataReader:
                    return ModuleTargetingTypeEnum.SupportToTarget;
            }
            return ModuleTargetingTypeEnum.Empty;
        }

        /// <summary>
        /// Проверка корректности таретингования по объекту и модулю. Можно ли использовать данный модуль на данном объекте.
        /// </summary>
        /// <param name="objectType">тип объекта.</param>
        /// <param name="itemGroup">гуппа модуля.</param>
        public static bool CheckIsAvailableForStartWorkByTargetType(SpaceObjectType objectType, ItemGroupEnum itemGroup)
        {
            // Modules with no targeting type pass for every object type, including groups that are
            // not modules at all.
            if (GetTargetingTypeByEquipmentName(itemGroup) == ModuleTargetingTypeEnum.Empty)
            {
                return true;
            }

            // Each targeting group has its own list of allowed object types, and anything not
            // listed falls through to false. Example: TractorBeam on a PlayerShip gives false and
            // on a Wreck gives true. AsteroidScanner works only on an Asteroid, and DataReader
            // works on everything it lists but not on an Asteroid.
            switch (itemGroup)
            {
                case ItemGroupEnum.MinerLaser:
                case ItemGroupEnum.LaserWeapon:
                case ItemGroupEnum.ShieldDisruptor:
                    switch (objectType)
                    {
                        case SpaceObjectType.PlayerShip:
                        case SpaceObjectType.MobShip:
                        case SpaceObjectType.Wreck:
                        case SpaceObjectType.Asteroid:
                        case SpaceObjectType.Container:
                            return true;
                        default:
                            break;
                    }
                    break;
                case ItemGroupEnum.SupportShieldRecharger:
                    switch (objectType)
                    {
                        case SpaceObjectType.PlayerShip:
                        case SpaceObjectType.MobShip:
                            return true;
                        default:
                            break;
                    }
                    break;
                case ItemGroupEnum.TractorBeam:
                    switch (objectType)
                    {
                        case SpaceObjectType.Asteroid:
                        case SpaceObjectType.Wreck:
                        case SpaceObjectType.Container:
                            return true;
                        default:
                            break;
                    }
                    break;
                case ItemGroupEnum.WreckAnalyzer:
                    switch (objectType)
                    {
                        case SpaceObjectType.Wreck:
                            return true;
                        default:
                            break;
                    }
                    break;
                case ItemGroupEnum.AsteroidScanner:
                    switch (objectType)
                    {
                        case SpaceObjectType.Asteroid:
                            return true;
                        default:
                            break;
                    }
                    break;
                case ItemGroupEnum.DataReader:
                    switch (objectType)
                    {
                        case SpaceObjectType.PlayerShip:
                        case SpaceObjectType.MobShip:
                        case SpaceObjectType.Wreck:
                        case SpaceObjectType.Station:
                        case SpaceObjectType.Rocket:
                        case SpaceObjectType.Container:
                        case SpaceObjectType.NavigationBeacon:
                            return true;
                        default:
                            break;
                    }
                    break;
            }
            return false;
        }

        #endregion

        #region Find

        public static Item GetItemFromStaticData(string itemName)
        {
            // Searches the lists in a fixed order: OtherItems, Equipment, Skill, BaseSource,
            // Schemes, Material, Ship. It keeps the first exact, case-sensitive Name match, so a
            // name present in several lists resolves to the earliest list. It returns null when no
            // list has it.
            var item = OtherItemsStatic.FirstOrDefault(item1 => item1.Name == itemName);
            if (item == null) item = EquipmentStatic.FirstOrDefault(item1 => item1.Name == itemName);
            if (item == null) item = SkillStatic.FirstOrDefault(item1 => item1.Name == itemName);
            if (item == null) item = BaseSourceStatic.FirstOrDefault(item1 => item1.Name == itemName);
            if (item == null) item = SchemesStatic.FirstOrDefault(item1 => item1.Name == itemName);
            if (item == null) item = MaterialStatic.FirstOrDefault(item1 => item1.Name == itemName);
            if (item == null) item = ShipStatic.FirstOrDefault(item1 => item1.Name == itemName);
            return item;
        }

        public static List<Item> GetOtherItemsByGroup(ItemGroupEnum group)
        {
            // Builds a new list on each call, so adding to or removing from the result leaves
            // OtherItemsStatic unchanged.
            return OtherItemsStatic.Where(item => item.Group == group).ToList();
        }

        #endregion

        #region Value

        /// <summary>
        /// Instance properties. None of the static methods in this class read or write them.
        /// </summary>
        public int ShipTypeId { get; set; }
        public int MaxArmor { get; set; }
        public int MaxEnergy { get; set; }
        public int Mass { get; set; }

        /// <summary>
        /// Returns 10 for every shipType.
        /// </summary>
        public static int GetPassiveEnergyCount(string shipType)
        {
            return 10;
        }

        /// <summary>
        /// Returns 5 for every shipType.
        /// </summary>
        public static int GetPassiveShieldCount(string shipType)
        {
            return 5;
        }

        /// <summary>
        /// The jump range is Value2 of the first Drive entry in list order, widened to double. Any
        /// further drives are ignored, and a ship with no drive gets 0.
        /// </summary>
        public static double GetMaxJumpRange(List<ShipEquipment> shipEquipment)
        {
            var drive = shipEquipment.FirstOrDefault(eq => eq.Item != null && eq.Item.Group == ItemGroupEnum.Drive);
            if (drive == null)
            {
                return 0;
            }
            return drive.Item.ItemEquipment.Value2;
        }

        public static long GetTargetingTime(bool targetIsShip, string targetShipType, List<ShipEquipment> shipEquipment)
        {
            // The result is 60,000,000 (30,000,000 doubled) for any input; none of the arguments
            // take part.
            long cooldownTime = 30000000L;
            cooldownTime = cooldownTime * 2;
            return cooldownTime;
        }

        /// <summary>
        /// Получить количество внешнего и внутреннего слотов.
        /// </summary>
        /// <param name="shipType">тип корабля.</param>
        /// <param name="slotType">тип слота.</param>
        public static int GetExternalOrInternalSlotsCount(string shipType, SlotTypeEnum slotType)
        {
            // SlotS1 stands for the whole internal family and Weapon1 for the whole weapon family.
            // Example: SlotS1 = 2 and SlotS4 = 1 give 3 for SlotS1. Any other type, including
            // SlotS2 or Weapon3, returns 0, as does an unknown ship.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipType);
            if (shipItem != null)
            {
                var ship = shipItem.ItemShipValue;
                if (ship != null)
                {
                    if (slotType == SlotTypeEnum.SlotS1)
                    {
                        return ship.SlotS1 + ship.SlotS2 + ship.SlotS3 + ship.SlotS4 + ship.SlotS5 + ship.SlotS6 + ship.SlotS7 + ship.SlotS8 + ship.SlotS9;
                    }
                    else if (slotType == SlotTypeEnum.Weapon1)
                    {
                        return ship.Weapon1 + ship.Weapon2 + ship.Weapon3 + ship.Weapon4 + ship.Weapon5;
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Количество слотов по типу.
        /// </summary>
        /// <param name="slotType">Тип слота.</param>
        /// <returns></returns>
        public static int GetSlotCountByType(string shipType, SlotTypeEnum slotType)
        {
            // Reads the one field for the requested type. For Drive, Sensor, LifeSupportSystem,
            // Armor and CPU this is the same field GetSlotSize returns as the size. Empty, and any
            // type on an unknown ship, give 0.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipType);
            if (shipItem != null)
            {
                var ship = shipItem.ItemShipValue;
                if (ship != null)
                {
                    switch (slotType)
                    {
                        case SlotTypeEnum.SlotS1:
                            return ship.SlotS1;
                        case SlotTypeEnum.SlotS2:
                            return ship.SlotS2;
                        case SlotTypeEnum.SlotS3:
                            return ship.SlotS3;
                        case SlotTypeEnum.SlotS4:
                            return ship.SlotS4;
                        case SlotTypeEnum.SlotS5:
                            return ship.SlotS5;
                        case SlotTypeEnum.SlotS6:
                            return ship.SlotS6;
                        case SlotTypeEnum.SlotS7:
                            return ship.SlotS7;
                        case SlotTypeEnum.SlotS8:
                            return ship.SlotS8;
                        case SlotTypeEnum.SlotS9:
                            return ship.SlotS9;
                        case SlotTypeEnum.Weapon1:
                            return ship.Weapon1;
                        case SlotTypeEnum.Weapon2:
                            return ship.Weapon2;
                        case SlotTypeEnum.Weapon3:
                            return ship.Weapon3;
                        case SlotTypeEnum.Weapon4:
                            return ship.Weapon4;
                        case SlotTypeEnum.Weapon5:
                            return ship.Weapon5;
                        case SlotTypeEnum.RigSlot:
                            return ship.RigSlotCount;
                        case SlotTypeEnum.Drive:
                            return ship.Drive;
                        case SlotTypeEnum.Sensor:
                            return ship.Sensors;
                        case SlotTypeEnum.LifeSupportSystem:
                            return ship.LifeSupportingSystem;
                        case SlotTypeEnum.Armor:
                            return ship.Armor;
                        case SlotTypeEnum.CPU:
                            return ship.CPU;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Получить дистанцию обнаружения.
        /// </summary>
        public static float GetTargetingDistance(int shipType)
        {
            // Takes a numeric ship type, unlike the string ship types used elsewhere. 4 to 6 gives
            // 6 and 7 to 9 gives 8. Anything else, including 0 to 3, negatives and values above 9,
            // gives 4.
            switch (shipType)
            {
                case 4:
                case 5:
                case 6:
                    return 6f;
                case 7:
                case 8:
                case 9:
                    return 8f;
                default:
                    return 4f;
            }
        }

        /// <summary>
        /// Получить максимальное грузоподъёмность.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        /// <returns></returns>
        public static double GetMaxCargoSpace(List<ShipEquipment> shipEquipment)
        {
            // Sums the Value of CargoSlot entries as int, then widens the result to double; LINQ's
            // int Sum throws OverflowException if the total overflows. Example: holds of 100 and
            // 250 give 350. No cargo slots give 0.
            return shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.CargoSlot).Sum(item => item.Item.ItemEquipment.Value);
        }

        /// <summary>
        /// Получить текущую грузоподъёмность.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        public static double GetEmptyCargoSpace(List<ShipEquipment> shipEquipment, List<int> itemsCount, List<double> itemsVolume)
        {
            // Free space is capacity minus what the items use, with no clamping, so an overfilled
            // hold gives a negative value.
            return GetMaxCargoSpace(shipEquipment) - GetCurrentCargoSpace(itemsCount, itemsVolume);
        }

        /// <summary>
        /// Текущее заполнение грузового трюма.
        /// </summary>
        public static double GetCurrentCargoSpace(List<int> itemsCount, List<double> itemsVolume)
        {
            // itemsCount and itemsVolume are parallel lists, and the loop length comes from
            // itemsCount. itemsVolume needs at least as many entries or the indexer throws, and
            // extra volumes are ignored. Example: counts [2, 3] and volumes [1.5, 0.5] give 3 +
            // 1.5 = 4.5.
            double result = 0;
            for (int i = 0; i < itemsCount.Count; i++)
            {
                result += (itemsCount[i] * itemsVolume[i]);
            }

            return result;
        }

        /// <summary>
        /// Текущее наполнение анабара.
        /// </summary>
        public static double GetCurrentStorageSpace(List<int> itemsCount, List<double> itemsVolume)
        {
            // Uses the same parallel-list rules and the same count-times-volume sum as
            // GetCurrentCargoSpace.
            double result = 0;
            for (int i = 0; i < itemsCount.Count; i++)
            {
                result += (itemsCount[i] * itemsVolume[i]);
            }

            return result;
        }

        /// <summary>
        /// Тип вида корабля.
        /// </summary>
        public static int GetViewType(string shipTypeName)
        {
            // Returns the matched ship's ViewType, or 0 for an unknown ship type.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipTypeName);
            if (shipItem != null) return shipItem.ItemShipValue.ViewType;
            return 0;
        }

        /// <summary>
        /// Получить максимальный показатель брони.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        /// <returns></returns>
        public static int GetMaxArmor(string shipTypeName, List<ShipEquipment> shipEquipment)
        {
            // Adds the Value of every Armor-group item to the ship's BaseArmor. Example: BaseArmor
            // 100 with plates of 40 and 60 gives 200. An unknown ship type gives 0 even when armor
            // is fitted.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipTypeName);
            if (shipItem != null) return shipItem.ItemShipValue.BaseArmor + shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.Armor).Sum(item => item.Item.ItemEquipment.Value);
            return 0;
        }

        /// <summary>
        /// Показатель угловой скорости.
        /// </summary>
        public static double GetAngleVelocity(string shipTypeName)
        {
            // Returns the matched ship's AngleVelocity, or 0 for an unknown ship type.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipTypeName);
            if (shipItem != null) return shipItem.ItemShipValue.AngleVelocity;
            return 0;
        }

        /// <summary>
        /// Показатель инертности.
        /// </summary>
        public static double GetInertia(string shipTypeName)
        {
            // Returns the matched ship's Inertia, or 0 for an unknown ship type.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipTypeName);
            if (shipItem != null) return shipItem.ItemShipValue.Inertia;
            return 0;
        }

        /// <summary>
        /// Получить максимальный щит.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        public static int GetMaxShield(List<ShipEquipment> shipEquipment)
        {
            // Only ShieldGenerator items add to the maximum; ShieldRecharger items do not. No
            // generators give 0.
            return shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.ShieldGenerator).Sum(item => item.Item.ItemEquipment.Value);
        }

        /// <summary>
        /// Получить максимальное количество топлива.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        public static int GetMaxFuel(List<ShipEquipment> shipEquipment)
        {
            // Sums the Value of every FuelTank item; no tanks give 0.
            return shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.FuelTank).Sum(item => item.Item.ItemEquipment.Value);
        }

        /// <summary>
        /// Получить максимальное количество энергии.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        public static int GetMaxEnergy(List<ShipEquipment> shipEquipment)
        {
            // Adds the summed Value of Capacitor items to a flat 100 for each EnergyGenerator
            // item; the generators' own equipment values are not read. Example: capacitors of 200
            // and 150 plus two generators give 350 + 200 = 550.
            return shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.Capacitor).Sum(item => item.Item.ItemEquipment.Value) + (shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.EnergyGenerator).Count() * 100);
        }

        /// <summary>
        /// Получить максимальную мощность системы энергоснабжения.
        /// </summary>
        /// <param name="shipType">тип корабля.</param>
        /// <returns></returns>
        public static int GetMaxPowerGrid(string shipType)
        {
            // Returns the matched ship's MaxPowerGrid, or 0 for an unknown ship type. Fitted
            // equipment is not taken into account.
            var shipItem = ShipStatic.FirstOrDefault(item => item.ItemShipValue != null && item.ItemShipValue.ItemShipName == shipType);
            if (shipItem != null) return shipItem.ItemShipValue.MaxPowerGrid;
            return 0;
        }

        /// <summary>
        /// Получить текущую минимуаьную мощность системы энергоснабжения.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        /// <returns></returns>
        public static int GetCurrentMinimumPowerGrid(List<ShipEquipment> shipEquipment)
        {
            // Sums EnergyNeed over every fitted item regardless of group.
            return shipEquipment.Where(item => item.Item != null).Sum(item => item.Item.ItemEquipment.EnergyNeed);
        }

        /// <summary>
        /// Получить текущую максимальную мощность системы энергоснабжения.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        /// <returns></returns>
        public static int GetCurrentMaximumPowerGrid(List<ShipEquipment> shipEquipment)
        {
            // Sums the PowerGrid field over every fitted item regardless of group.
            return shipEquipment.Where(item => item.Item != null).Sum(item => item.Item.ItemEquipment.PowerGrid);
        }

        /// <summary>
        /// Получить максимальный CPU.
        /// </summary>
        public static int GetMaxCPU(List<ShipEquipment> shipEquipment)
        {
            // Capacity comes only from CPU-group items via Value, while GetCurrentCPU sums the CPU
            // field of every fitted item, CPU modules included.
            return shipEquipment.Where(item => item.Item != null && item.Item.Group == ItemGroupEnum.CPU).Sum(item => item.Item.ItemEquipment.Value);
        }

        /// <summary>
        /// Получить текущую CPU.
        /// </summary>
        public static int GetCurrentCPU(List<ShipEquipment> shipEquipment)
        {
            // Usage is the CPU field summed over all items with an Item, whatever their group.
            return shipEquipment.Where(item => item.Item != null).Sum(item => item.Item.ItemEquipment.CPU);
        }

        /// <summary>
        /// Получить максимальную скорость.
        /// </summary>
        /// <param name="shipEquipment">список оборудования.</param>
        public static float GetMaxSpeed(List<ShipEquipment> shipEquipment)
        {
            // Speed is the first Drive's Value divided by 100 as a float, so 250 gives 2.5.
            // Further drives are ignored, and no drive gives 0.
            var drive = shipEquipment.FirstOrDefault(item => item.Item != null && item.Item.Group == ItemGroupEnum.Drive);
            if (drive != null) return drive.Item.ItemEquipment.Value / 100f;
            return 0;
        }
        #endregion
    }
}
