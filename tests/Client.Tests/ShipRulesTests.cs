/*
 * Checks the client's ship rule helpers against the loaded game data, without a server or UI. Each
 * test builds a fit from item names with GameData.Fit, or looks up an item with GameData.Item. It
 * then asserts the numbers and decisions that StaticValues, UndockCheck, SkillsHelper,
 * SchemeHelper and the equipment helpers return. The expected values are tied to the catalog's
 * item stats, so changing an item's data means updating the matching assertions here.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Ship stats, slots, cargo and cabins, skills, production and modules (jobs.md §6 L1-L4, L11).</summary>
    public class ShipRulesTests
    {
        /// <summary>
        /// The ten items of the starter fit. Tests use it as is, or remove one name (the drive or
        /// the CPU module) so that exactly one rule breaks.
        /// </summary>
        static readonly string[] RookieFit =
        {
            "Basic Drive", "Basic Sensor", "Basic Life Support", "Basic Armor Plate", "Basic CPU",
            "Basic Reactor", "Basic Shield Generator", "Basic Fuel Tank", "Basic Cargo Hold", "Light Laser"
        };

        /// <summary>
        /// xUnit builds a new instance for every test, so GameData.Load runs before each one.
        /// </summary>
        public ShipRulesTests() => GameData.Load();

        [Fact]
        public void ShipStats_OfAFit_ComeFromItsEquipment()
        {
            // The fit is the list of equipment items the stat helpers read; the ship type is
            // passed separately only where a helper takes it.
            var fit = GameData.Fit(RookieFit);

            Assert.Equal(100, StaticValues.GetMaxShield(fit));
            Assert.Equal(100, StaticValues.GetMaxEnergy(fit));               // one reactor, no capacitor
            Assert.Equal(2000, StaticValues.GetMaxFuel(fit));
            // CPU is compared two ways: the 100 the fit offers and the 47 its equipment uses.
            Assert.Equal(100, StaticValues.GetMaxCPU(fit));
            Assert.Equal(47, StaticValues.GetCurrentCPU(fit));
            // Unlike the other stats, the hull's power grid limit is looked up by ship type name
            // rather than taken from the fit.
            Assert.Equal(100, StaticValues.GetMaxPowerGrid("RookieShip"));
            Assert.Equal(52, StaticValues.GetCurrentMaximumPowerGrid(fit));
            Assert.Equal(10, StaticValues.GetCurrentMinimumPowerGrid(fit));  // the laser's energy need
            // Speed is compared as a float and jump range as a double, so the literal types must
            // match what the helpers return to pick the right Assert.Equal overload.
            Assert.Equal(3f, StaticValues.GetMaxSpeed(fit));
            Assert.Equal(8d, StaticValues.GetMaxJumpRange(fit));
        }

        [Fact]
        public void Slots_OfAShipType_TakeItsEquipmentByGroupAndSize()
        {
            // Prospector: 5 internal slots of size 1, 2 of size 2, weapons 2+1.
            Assert.Equal(10, StaticValues.GetSlotTypeCountByShipType("Prospector").Count);
            // Slot size depends on both the ship type and the slot type; the Prospector's drive
            // slot takes size 2, which the next test shows the RookieShip cannot.
            Assert.Equal(2, StaticValues.GetSlotSize("Prospector", SlotTypeEnum.SlotS2));
            Assert.Equal(2, StaticValues.GetSlotSize("Prospector", SlotTypeEnum.Drive));
            // A size-2 mining laser on a Prospector goes to the second weapon group; the last
            // argument is a freshly initialised slot count list for that ship.
            Assert.Equal(SlotTypeEnum.Weapon2,
                StaticValues.GetSlotTypeByItemGroup(ItemGroupEnum.MinerLaser, "Prospector", 2, StaticValues.InitSlotCountList("Prospector")));

            // GetShipSlotsWithEquipment places each fitted item into a RookieShip slot. In joins
            // the names in one slot type in slot order, so the expected strings also pin that
            // order.
            var slots = StaticValues.GetShipSlotsWithEquipment(GameData.Fit(RookieFit), "RookieShip");
            string In(SlotTypeEnum type) => string.Join(",", slots.Where(s => s.Type == type && s.Equipment != null).Select(s => s.Equipment.ItemName));
            Assert.Equal("Basic Drive", In(SlotTypeEnum.Drive));
            Assert.Equal("Light Laser", In(SlotTypeEnum.Weapon1));
            // Four of the starter items share the size-1 internal slots, in the same order as in
            // RookieFit.
            Assert.Equal("Basic Reactor,Basic Shield Generator,Basic Fuel Tank,Basic Cargo Hold", In(SlotTypeEnum.SlotS1));
        }

        [Fact]
        public void Slots_RefuseEquipmentTooBigWrongKindOrOverTheCount()
        {
            var rookieSlots = StaticValues.InitSlotCountList("RookieShip");
            // Size 2 is too big for the RookieShip's drive and internal slots, so both lookups
            // return Empty, while the same drive finds a slot on a Prospector.
            Assert.Equal(SlotTypeEnum.Empty, StaticValues.GetSlotTypeByItemGroup(ItemGroupEnum.Drive, "RookieShip", 2, rookieSlots));
            Assert.Equal(SlotTypeEnum.Empty, StaticValues.GetSlotTypeByItemGroup(ItemGroupEnum.CargoSlot, "RookieShip", 2, rookieSlots));
            Assert.Equal(SlotTypeEnum.Drive, StaticValues.GetSlotTypeByItemGroup(ItemGroupEnum.Drive, "Prospector", 2, StaticValues.InitSlotCountList("Prospector")));

            // The first two numbers are item size and slot size: 2 into a size-1 slot fails, 1
            // into a size-2 slot passes. The middle cases fail on the group alone: a weapon in an
            // internal slot, a hold in a weapon slot, a drive in the sensor slot.
            Assert.False(StaticValues.ItemToSlotIsOk(2, 1, ItemGroupEnum.CargoSlot, SlotTypeEnum.SlotS1));
            Assert.False(StaticValues.ItemToSlotIsOk(1, 1, ItemGroupEnum.LaserWeapon, SlotTypeEnum.SlotS1));
            Assert.False(StaticValues.ItemToSlotIsOk(1, 1, ItemGroupEnum.CargoSlot, SlotTypeEnum.Weapon1));
            Assert.False(StaticValues.ItemToSlotIsOk(1, 1, ItemGroupEnum.Drive, SlotTypeEnum.Sensor));
            Assert.True(StaticValues.ItemToSlotIsOk(1, 2, ItemGroupEnum.CargoSlot, SlotTypeEnum.SlotS2));

            // A RookieShip has three weapon slots: the fourth laser stays out.
            var slots = StaticValues.GetShipSlotsWithEquipment(GameData.Fit("Light Laser", "Light Laser", "Light Laser", "Basic Mining Laser"), "RookieShip");
            // Only three weapons get a slot, and the one left out is the mining laser listed
            // fourth, so filling follows the order of the fit.
            Assert.Equal(3, slots.Count(s => s.Equipment != null));
            Assert.DoesNotContain(slots, s => s.Equipment?.ItemName == "Basic Mining Laser");
        }

        [Fact]
        public void CargoAndCabins_AreCountedFromHoldsCabinsAndLoad()
        {
            var fit = GameData.Fit("Basic Cargo Hold", "Basic Cargo Hold", "Passenger Cabin", "Passenger Cabin", "Basic Drive");
            // Counts and volumes are parallel lists: entry i holds the count and the per-unit
            // volume of one cargo stack, here 10 ore and 5 food.
            var counts = new List<int> { 10, 5 };
            var volumes = new List<double> { GameData.Item("Ferrite Ore").Volume, GameData.Item("Food").Volume };

            Assert.Equal(200d, StaticValues.GetMaxCargoSpace(fit));
            Assert.Equal(12.5d, StaticValues.GetCurrentCargoSpace(counts, volumes));
            // Empty space is the maximum minus the load: 200 − 12.5 = 187.5.
            Assert.Equal(187.5d, StaticValues.GetEmptyCargoSpace(fit, counts, volumes));
            Assert.Equal(2, StaticValues.GetTotalCountOfCabin(fit));
            // Two cabins are fitted; with 1 passed as the second argument, 2 − 1 = 1 cabin stays
            // free.
            Assert.Equal(1, StaticValues.GetCountOfFreeCabin(fit, 1));
        }

        [Fact]
        public void UndockCheck_FailsWithoutDriveOrWithOverloadedCpu()
        {
            // InitUndockCheckList builds the list that CheckShipSystems fills in through ref, with
            // one entry for each check type read below. The current values supply armor and fuel,
            // so the fit decides the outcome.
            var ok = UndockCheck.InitUndockCheckList(false);
            UndockCheck.CheckShipSystems(ref ok, GameData.Fit(RookieFit), "RookieShip", new ShipCurrentValues { CurrentArmor = 200, CurrentFuel = 2000 }, false);
            // For the complete starter fit every check passes; the check type serves as the
            // failure message, which names the one that broke.
            Assert.All(ok, c => Assert.True(c.CheckIsOk, c.CheckType.ToString()));

            var noDrive = UndockCheck.InitUndockCheckList(false);
            UndockCheck.CheckShipSystems(ref noDrive, GameData.Fit(RookieFit.Where(n => n != "Basic Drive").ToArray()), "RookieShip",
                new ShipCurrentValues { CurrentArmor = 200, CurrentFuel = 2000 }, false);
            // Removing the drive fails the Drive check and, with it, the Summary entry.
            Assert.False(noDrive.Single(c => c.CheckType == UndockCheck.UndockCheckType.Drive).CheckIsOk);
            Assert.False(noDrive.Single(c => c.CheckType == UndockCheck.UndockCheckType.Summary).CheckIsOk);

            // Without a CPU module the fit needs more CPU than it has.
            var noCpu = UndockCheck.InitUndockCheckList(false);
            // Only the CPU module is removed here, so the CurrentCPU check is the one asserted.
            UndockCheck.CheckShipSystems(ref noCpu, GameData.Fit(RookieFit.Where(n => n != "Basic CPU").ToArray()), "RookieShip",
                new ShipCurrentValues { CurrentArmor = 200, CurrentFuel = 2000 }, false);
            Assert.False(noCpu.Single(c => c.CheckType == UndockCheck.UndockCheckType.CurrentCPU).CheckIsOk);
        }

        [Fact]
        public void Skills_StudyTimeAndLearningState()
        {
            // The study time scales with the level asked for, so the same skill at level 1 takes
            // 20 s.
            Assert.Equal(60, SkillsHelper.GetCountOfSecForSkillStudy(GameData.Item("Mining#Skills#1").ItemSkill, 3));  // 10 s × difficulty 2 × level 3

            // IsLearning matches by skill name: Mining is queued at level 2, so the user's level-1
            // Mining counts as learning and Piloting does not.
            var learning = new List<LearningSkill> { new LearningSkill { SkillName = "Mining", CurrentLearningLevel = 2 } };
            Assert.True(SkillsHelper.IsLearning(new UserSkill { SkillName = "Mining", Level = 1 }, learning));
            Assert.False(SkillsHelper.IsLearning(new UserSkill { SkillName = "Piloting", Level = 1 }, learning));
        }

        [Fact]
        public void Skills_RequirementsOfShipsEquipmentSkillsAndSchemes()
        {
            // The first pilot has Piloting 2 and Mining 1; the second has only Piloting 1, so each
            // case shows which requirement decides.
            var pilot = new List<UserSkill> { new UserSkill { SkillName = "Piloting", Level = 2 }, new UserSkill { SkillName = "Mining", Level = 1 } };
            var rookie = new List<UserSkill> { new UserSkill { SkillName = "Piloting", Level = 1 } };

            Assert.True(SkillsHelper.CheckAvailableWorkWithItem(pilot, GameData.Item("Prospector")));
            Assert.False(SkillsHelper.CheckAvailableWorkWithItem(rookie, GameData.Item("Prospector")));        // Piloting 2 and Mining 1 missing
            Assert.False(SkillsHelper.CheckAvailableWorkWithItem(rookie, GameData.Item("Improved Drive")));    // level too low
            Assert.True(SkillsHelper.CheckAvailableWorkWithItem(rookie, GameData.Item("Mining#Skills#1")));
            Assert.False(SkillsHelper.CheckAvailableWorkWithItem(pilot, GameData.Item("Mining Laser Mk2#Scheme"))); // Engineering missing
            // An item with no skill requirement is open even to a pilot with an empty skill list.
            Assert.True(SkillsHelper.CheckAvailableWorkWithItem(new List<UserSkill>(), GameData.Item("Basic Drive")));
        }

        [Fact]
        public void Production_LinesTimeAndHowManyTheStorageAllows()
        {
            var scheme = GameData.Item("Mining Laser Mk2#Scheme").ItemProductionScheme;
            // Production lines come from the first station in MainDataModel; the scheme's line
            // type has 5 lines there.
            var lines = SchemeHelper.GetAllProductionLineByStation(MainDataModel.Stations[0]);

            Assert.Equal(5, SchemeHelper.GetProductionLineByType(lines, scheme.LineType).LineCount);
            // Production time is per item: 60 s × 3 items = 180 s.
            Assert.Equal(180, SchemeHelper.GetCountOfSecForProduction(scheme, 3));

            // Stacks of the same name add up: iron 25 + 5 = 30 covers 3 items at 10 each, and
            // silicon 100 is plenty. Copper is the smallest ratio, so it decides the result.
            var storage = new List<CommonItem>
            {
                new CommonItem { ItemName = "Iron", Count = 25 }, new CommonItem { ItemName = "Iron", Count = 5 },
                new CommonItem { ItemName = "Copper", Count = 12 }, new CommonItem { ItemName = "Silicon", Count = 100 }
            };
            Assert.Equal(2, SchemeHelper.GetMaxItemForStartProductionByStorageSource(scheme, storage));  // copper: 12 / 5
        }

        [Fact]
        public void Production_NothingWithoutAComponentOrLine()
        {
            var scheme = GameData.Item("Mining Laser Mk2#Scheme").ItemProductionScheme;
            var withoutCopper = new List<CommonItem> { new CommonItem { ItemName = "Iron", Count = 100 }, new CommonItem { ItemName = "Silicon", Count = 100 } };
            var tooLittleIron = new List<CommonItem>
            {
                new CommonItem { ItemName = "Iron", Count = 9 }, new CommonItem { ItemName = "Copper", Count = 50 }, new CommonItem { ItemName = "Silicon", Count = 50 }
            };

            // A missing component, one unit short of the per-item need (9 of 10 iron), or an empty
            // storage each give 0.
            Assert.Equal(0, SchemeHelper.GetMaxItemForStartProductionByStorageSource(scheme, withoutCopper));
            Assert.Equal(0, SchemeHelper.GetMaxItemForStartProductionByStorageSource(scheme, tooLittleIron));
            Assert.Equal(0, SchemeHelper.GetMaxItemForStartProductionByStorageSource(scheme, new List<CommonItem>()));
            // No station line has the Empty type, so the lookup returns null rather than a line
            // with a count of zero.
            Assert.Null(SchemeHelper.GetProductionLineByType(SchemeHelper.GetAllProductionLineByStation(MainDataModel.Stations[0]), ProductionLineType.Empty));
        }

        [Fact]
        public void Equipment_ClampsAndModuleKinds()
        {
            var fit = GameData.Fit(RookieFit);
            // The energy clamp caps at the fit's maximum energy of 100 and leaves in-range values
            // alone. The shield clamp caps at 100 too, and a fit with only a drive has no shield,
            // so any shield value falls to 0.
            Assert.Equal(100, EquipmentHelper.CheckCurrentEnergyForOutOfRangeByEquipment(150, fit));
            Assert.Equal(40, EquipmentHelper.CheckCurrentEnergyForOutOfRangeByEquipment(40, fit));
            Assert.Equal(100, EquipmentHelper.CheckCurrentShieldForOutOfRangeByEquipment(130, fit));
            Assert.Equal(0, EquipmentHelper.CheckCurrentShieldForOutOfRangeByEquipment(30, GameData.Fit("Basic Drive")));

            // Mining lasers and scanners each get their own effect drawing; groups like cargo
            // holds fall to Other.
            Assert.Equal(ClientEquipmentHelper.ModuleEffectDrawType.IsLaserTypeOfModuleActive, ClientEquipmentHelper.GetTypeOfModuleActive(ItemGroupEnum.MinerLaser));
            Assert.Equal(ClientEquipmentHelper.ModuleEffectDrawType.IsScanerTypeOfModuleActive, ClientEquipmentHelper.GetTypeOfModuleActive(ItemGroupEnum.AsteroidScanner));
            Assert.Equal(ClientEquipmentHelper.ModuleEffectDrawType.Other, ClientEquipmentHelper.GetTypeOfModuleActive(ItemGroupEnum.CargoSlot));
        }

        [Fact]
        public void Modules_OnlyStartOnTargetsTheyWorkOn()
        {
            // Cargo holds are passive, while a tractor beam is a module that can be activated.
            Assert.False(StaticValues.IsModuleForActive(ItemGroupEnum.CargoSlot));
            Assert.True(StaticValues.IsModuleForActive(ItemGroupEnum.TractorBeam));
            Assert.Equal(ModuleTargetingTypeEnum.DamageToTarget, StaticValues.GetTargetingTypeByEquipmentName(ItemGroupEnum.MinerLaser));

            // Targeted modules start only on the object kinds they work on; the last case shows
            // that a module without a target passes on any object.
            Assert.True(StaticValues.CheckIsAvailableForStartWorkByTargetType(SpaceObjectType.Asteroid, ItemGroupEnum.MinerLaser));
            Assert.False(StaticValues.CheckIsAvailableForStartWorkByTargetType(SpaceObjectType.Station, ItemGroupEnum.LaserWeapon));
            Assert.False(StaticValues.CheckIsAvailableForStartWorkByTargetType(SpaceObjectType.PlayerShip, ItemGroupEnum.TractorBeam));
            Assert.False(StaticValues.CheckIsAvailableForStartWorkByTargetType(SpaceObjectType.Asteroid, ItemGroupEnum.WreckAnalyzer));
            Assert.False(StaticValues.CheckIsAvailableForStartWorkByTargetType(SpaceObjectType.Wreck, ItemGroupEnum.SupportShieldRecharger));
            Assert.True(StaticValues.CheckIsAvailableForStartWorkByTargetType(SpaceObjectType.Station, ItemGroupEnum.ShieldRecharger)); // untargeted module
        }
    }
}
