/*
 * Tests of station services that start a client already docked through Player.Docked, drive it
 * with text commands through Do, and wait on the rendered screen dump through WaitFor, which
 * returns the screen text once it contains the expected text. Server state is checked directly on
 * the test server's World: Pilot finds the character and Stock reads a storage count. SendCount
 * and PickForSlot wrap the panels that several tests share. Optional setUp callbacks change the
 * world and pilot, giving each test its own fuel, armor, wallet, ship or items.
 */
using System.Linq;
using GameServer;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Station services, docked at Aurora Prime: storage and cargo, refining, refuel, repair, fitting, the calculator, the hangar, the info panel, the dock platform.</summary>
    public class StationTests
    {
        /// <summary>
        /// Looks the character up again on every call, so assertions see the current ship and
        /// wallet after the client has changed them.
        /// </summary>
        internal static Character Pilot(Player player) => player.Server.World.Character(Player.Email, "Kira Nova");

        /// <summary>
        /// Returns 0 when storage has no entry with that name. The lock on the World object keeps
        /// this read from overlapping with any other code that takes the same lock.
        /// </summary>
        internal static int Stock(Player player, string itemName)
        {
            lock (player.Server.World)
                return player.Server.World.Storage(Pilot(player)).FirstOrDefault(i => i.ItemName == itemName)?.Count ?? 0;
        }

        /// <summary>
        /// Drives the count panel shared by the move, refine and refuel actions. CountTextUpdate
        /// comes between typing and Send so that the typed count is the one sent.
        /// </summary>
        static void SendCount(Player player, int count)
        {
            player.WaitFor("ItemCountUI (ItemCountPanelUI)");
            player.Do("type itemcount _countInputField " + count);
            player.Do("click itemcount CountTextUpdate");
            player.Do("click itemcount Send");
        }

        /// <summary>On the equipment screen: the slot kind (1 + SlotTypeForView), the slot, its Equip button; the item pick opens.</summary>
        static void PickForSlot(Player player, int slotKind, int slot)
        {
            player.Do("click equipment SelectSlotTypeByIndex " + slotKind);
            player.Do("press equipment _listItemPrefab_" + slot + "/_thisItemButton");
            player.Do("press equipment _listSelectedItemPrefab_" + slot + "/_buttonsList_1");
            player.WaitFor("SeletectItemUI (SelectItemListUI)");
        }

        [Fact]
        public void StorageAndCargo_ListTheItemsWithTheirCountsAndTheCargoVolume()
        {
            // Starting storage holds six entries, with Ferrite Ore first at 100. The cargo tab
            // reports 0 of 100 used. Closing the view and reopening storage must list the same six
            // entries.
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Storage");
                string storage = player.WaitFor("_itemCountText: \"Предметов: 6\"");
                Assert.Contains("_listItemPrefab_0/SlotButton: \"Ferrite Ore\"", storage);
                Assert.Contains("_listItemPrefab_0/CountBackground: \"100\"", storage);
                Assert.Contains("SlotButton: \"Basic Tractor Beam\"", storage);

                player.Do("press shipandcargo Трюм");
                player.WaitFor("Занимаемый объем: 0 / 100");
                player.Do("press shipandcargo Склад");

                player.Do("click viewglobal CloseCurrentView");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("_itemCountText: \"Предметов: 6\"");
            }
        }

        [Fact]
        public void MoveItems_FromStorageToCargoAndBack_WithTheCountPanel()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("SlotButton: \"Ferrite Ore\"");
                player.Do("press storage Ferrite Ore");
                player.Do("click storage ItemToCargo");
                SendCount(player, 30);
                // Moving 30 of 100 ore leaves 70 in storage.
                player.WaitFor("_listItemPrefab_0/CountBackground: \"70\"");
                player.Do("press storage Cupric Ore"); // 100, more than the cargo takes: the panel offers 70, the storage keeps its 100
                player.Do("click storage ItemToCargo");
                // The 30 ore already in cargo use 30 of its 100 volume, so the slider tops out at
                // the 70 that are free.
                player.WaitFor("slider _countSlider: 70 / 70");
                player.Do("click itemcount Close");
                player.Do("click storage RefineOre");
                // Refining draws on storage rather than cargo, so the same 100 ore are not capped
                // at 70 here.
                player.WaitFor("slider _countSlider: 100 / 100");
                player.Do("click itemcount Close");

                player.Do("click fastpanel OpenUIByName Cargo");
                player.WaitFor("Занимаемый объем: 30 / 100");
                player.Do("press containerandwreck Ferrite Ore");
                player.Do("click containerandwreck ItemTo");
                SendCount(player, 10);
                // Sending 10 back drops cargo from 30 to 20, and storage rises from 70 to 80.
                player.WaitFor("Занимаемый объем: 20 / 100");
                Assert.Equal(80, Stock(player, "Ferrite Ore"));
            }
        }

        [Fact]
        public void RefineOre_TurnsOreIntoTheMaterialsOfItsData()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("SlotButton: \"Ferrite Ore\"");
                player.Do("press storage Ferrite Ore");
                player.Do("click storage RefineOre");
                SendCount(player, 50);

                // Refining 50 ore yields 35 Iron and 15 Silicon, and storage keeps the other 50
                // ore. The new entries follow the six starting ones, so Iron lands at row 6.
                string storage = player.WaitFor("SlotButton: \"Silicon\"");
                Assert.Contains("_listItemPrefab_6/SlotButton: \"Iron\"", storage);
                Assert.Contains("_listItemPrefab_6/CountBackground: \"35\"", storage);
                Assert.Equal(15, Stock(player, "Silicon"));
                Assert.Equal(50, Stock(player, "Ferrite Ore"));
            }
        }

        [Fact]
        public void Refuel_FromAFuelItemInStorage_ThenPaidToTheFullTank()
        {
            using (var player = Player.Docked(setUp: (world, pilot) => pilot.CurrentShip.CurrentFuel = 1990))
            {
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("SlotButton: \"Fuel\"");
                player.Do("press storage Fuel");
                player.Do("click storage Refuel");
                // Using the Fuel item removes its storage entry, so six entries become five.
                player.WaitFor("_itemCountText: \"Предметов: 5\"");

                player.Do("click fastpanel OpenUIByName Equipment");
                player.WaitFor("_refuelButton/_textField2: \"5 кр.\"");
                // After the Fuel item the tank is still short of 2000, and the paid refuel covers
                // that gap for 5 credits. Together with the repair test, this implies a starting
                // wallet of 5000.
                player.Do("click equipment Refuel");
                player.WaitFor("PlayerShipFuelProgressBar/LabelValue: \"2000\"");
                Assert.Equal(4995, Pilot(player).Wallet);
            }
        }

        [Fact]
        public void RepairArmor_BackToTheHullsMaximum_Paid()
        {
            using (var player = Player.Docked(setUp: (world, pilot) => pilot.CurrentShip.Armor = 150))
            {
                player.Do("click fastpanel OpenUIByName Equipment");
                player.WaitFor("_repairButton/_textField2: \"50 кр.\"");
                // Armor at 150 against a hull maximum of 200 costs 50 to repair, so the wallet
                // drops from 5000 to 4950.
                player.Do("click equipment Repair");

                player.WaitFor("PlayerShipArmorProgressBar/LabelValue: \"200\"");
                Assert.Equal(4950, Pilot(player).Wallet);
            }
        }

        [Fact]
        public void Equipment_FitsTheSpareIntoTheFreeSlot_AndUnfitsModules_TheBarsFollow()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Equipment");
                player.WaitFor("EquipmentUI (EquipmentTab)");
                // Slot kind 5, row 2 is a free slot, and the spare Basic Tractor Beam from storage
                // is fitted into it.
                PickForSlot(player, 5, 2);
                player.Do("press seletectitem Basic Tractor Beam");
                player.Do("click seletectitem Send");
                string fitted = player.WaitFor("_listItemPrefab_2/_slotText: \"Basic Tractor Beam\"");
                Assert.Contains("_playerShipCPUProgressBar/LabelValue: \"69\"", fitted);

                player.Do("press equipment _listItemPrefab_0/_thisItemButton");
                // On a selected row, button 2 unfits the module. Removing the Light Laser from row
                // 0 drops CPU use from 69 to 59 and puts the laser back in storage.
                player.Do("press equipment _listSelectedItemPrefab_0/_buttonsList_2");
                string unfitted = player.WaitFor("_listItemPrefab_0/_slotText: \"Пустой слот\"");
                Assert.Contains("_playerShipCPUProgressBar/LabelValue: \"59\"", unfitted);
                Assert.Equal(1, Stock(player, "Light Laser"));
                Assert.Equal(0, Stock(player, "Basic Tractor Beam"));

                // SelectEquipmentSlotByNumber counts from 1, so number 3 is row _listItemPrefab_2.
                player.Do("click equipment SelectEquipmentSlotByNumber 3"); // the slot's own action takes the tractor beam off
                player.Do("click equipment EquipOrUnequipFromSlot");
                player.WaitFor("_listItemPrefab_2/_slotText: \"Пустой слот\"");
                Assert.Equal(1, Stock(player, "Basic Tractor Beam"));

                player.Do("click equipment EquipOrUnequipFromSlot"); // the free slot's own action fits it again
                player.WaitFor("Выбор оборудования для установки со склада.");
                player.Do("press seletectitem Basic Tractor Beam");
                player.Do("click seletectitem Send");
                player.WaitFor("_listItemPrefab_2/_slotText: \"Basic Tractor Beam\"");
                // The hull has no fourth slot. Number 1 is row 0, which was emptied above, so
                // neither EquipOrUnequipFromSlot nor OpenItemInfoPanel may act. The final check is
                // that no "error:" line reached the screen.
                player.Do("click equipment SelectEquipmentSlotByNumber 4"); // a slot the hull lacks, then an empty one: nothing to fit or show
                player.Do("click equipment EquipOrUnequipFromSlot");
                player.Do("click equipment SelectEquipmentSlotByNumber 1");
                player.Do("click equipment OpenItemInfoPanel");
                player.Do("click equipment EquipOrUnequipFromSlot"); // the pick closed unsent: the info button still shows nothing
                player.Do("click seletectitem Close");
                player.Do("click equipment OpenItemInfoPanel");
                player.Do("click equipment SelectSlotTypeByIndex 6");
                player.WaitFor("Тип слота: Оборудование внутреннего типа.");
                Assert.DoesNotContain("error:", player.Screen);
                // The tractor beam is fitted again, so storage holds none.
                Assert.Equal(0, Stock(player, "Basic Tractor Beam"));
            }
        }

        [Fact]
        public void ShipsCalculator_PicksAHullAndEquipment_ComputesTheStatsLocally()
        {
            using (var player = Player.Docked())
            {
                // The calculator reuses the equipment screen. On slot kind 5, number 0 is the hull
                // entry, and its action opens a pick of hulls from a list rather than from
                // storage.
                player.Do("click fastpanel OpenUIByName ShipsCalculator");
                player.WaitFor("EquipmentUI (EquipmentTab)");
                player.Do("click equipment SelectSlotTypeByIndex 5");
                player.Do("click equipment SelectEquipmentSlotByNumber 0");
                player.Do("click equipment EquipOrUnequipFromSlot");
                player.WaitFor("Выбор корпуса корабля из списка.");
                player.Do("press seletectitem Prospector");
                player.Do("click seletectitem Send");
                player.WaitFor("_playerShipPowerGridProgressBar/_maxValueText: \" / 200\"");

                player.Do("click equipment SelectEquipmentSlotByNumber 3");
                player.Do("click equipment EquipOrUnequipFromSlot");
                player.WaitFor("Выбор оборудования для установки из списка.");
                player.Do("press seletectitem Mining Laser Mk2");
                player.Do("click seletectitem Send");
                string design = player.WaitFor("_listItemPrefab_2/_slotText: \"Mining Laser Mk2\"");
                // The design shows CPU use of 15 once Mining Laser Mk2 is in row 2.
                Assert.Contains("_playerShipCPUProgressBar/LabelValue: \"15\"", design);

                player.Do("click equipment SelectSlotTypeByIndex 6"); // another slot kind and back: the design stays
                player.WaitFor("Тип слота: Оборудование внутреннего типа.");
                player.Do("click equipment SelectSlotTypeByIndex 5");
                design = player.WaitFor("_listItemPrefab_2/_slotText: \"Mining Laser Mk2\"");
                Assert.Contains("_playerShipPowerGridProgressBar/_maxValueText: \" / 200\"", design);
                player.Do("click equipment SelectEquipmentSlotByNumber 3"); // taken out of the design: shown at once
                player.Do("click equipment EquipOrUnequipFromSlot");
                player.WaitFor("_listItemPrefab_2/_slotText: \"Пустой слот\"");
                // The pilot's real ship stays RookieShip without the laser, so the design never
                // changed the server's ship.
                Assert.Equal("RookieShip", Pilot(player).CurrentShip.Type);
                Assert.DoesNotContain(Pilot(player).CurrentShip.UserShipEquipment, e => e.ItemName == "Mining Laser Mk2");
            }
        }

        [Fact]
        public void Hangar_ListsTheShips_AndSwitchesToTheOtherHull_OnTheDockPlatform()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Hangar");
                player.WaitFor("_shipCountText: \"Количество кораблей: 2\"");
                player.Do("press hangar _listItemPrefab_1/SlotButton");
                // Activating the second ship goes through the warp info view. WaitFor then gets a
                // longer wait of 90 before the dock view returns.
                player.Do("click hangar ActivateSelectedShip");
                player.WaitFor("_warpInfoUI (WarpInfoUIViewLogic)");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)", 90); // the platform brings the other ship up
                Assert.Equal("Prospector", Pilot(player).CurrentShip.Type);

                player.Do("click fastpanel OpenUIByName Hangar");
                player.WaitFor("_shipCountText: \"Количество кораблей: 2\"");
                player.Do("press hangar _listItemPrefab_1/SlotButton");
                // The screen dump writes line breaks inside a text as \n, so the expected text
                // doubles the backslash.
                player.WaitFor("Тип корабля: Prospector\\nИмя корабля:\\nKira Nova\\nАктивный корабль");
            }
        }

        [Fact]
        public void RenameShip_ShowsTheNewName_AndAnEmptyNameKeepsIt()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Hangar");
                player.WaitFor("_shipCountText: \"Количество кораблей: 2\"");
                player.Do("press hangar _listItemPrefab_0/SlotButton");
                player.Do("click hangar OpenRenamePanel");
                player.WaitFor("Переименование корабля");
                player.Do("type alert _textInputField Nova Star");
                player.Do("click alert YesResultAlert");
                player.WaitFor("RookieShip\\nИмя: Nova Star");

                player.Do("press hangar _listItemPrefab_0/SlotButton");
                player.Do("click hangar OpenRenamePanel");
                player.WaitFor("Текущее название: Nova Star");
                // Typing nothing after the field name leaves the input empty. An empty name must
                // keep Nova Star, as both the server check and the hangar text confirm.
                player.Do("type alert _textInputField ");
                player.Do("click alert YesResultAlert");
                player.Do("click fastpanel OpenUIByName Storage"); // answered after the rename
                player.WaitFor("SlotButton: \"Ferrite Ore\"");
                Assert.Equal("Nova Star", Pilot(player).CurrentShip.Name);
                player.Do("click fastpanel OpenUIByName Hangar");
                player.WaitFor("RookieShip\\nИмя: Nova Star");
            }
        }

        [Fact]
        public void InfoPanel_ForAnItemASkillChipAndAShip()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("SlotButton: \"Ferrite Ore\"");
                player.Do("press storage Ferrite Ore");
                // The same OpenInfoPanel action serves an ore, a skill chip and, from the hangar,
                // a ship. Each shows its own title or description.
                player.Do("click storage OpenInfoPanel");
                player.WaitFor("Железистая руда. При переработке даёт железо и кремний.");
                player.Do("press storage Engineering");
                player.Do("click storage OpenInfoPanel");
                player.WaitFor("_titleNameText: \"Engineering. Уровень 1\"");

                player.Do("click fastpanel OpenUIByName Hangar");
                player.WaitFor("_shipCountText: \"Количество кораблей: 2\"");
                player.Do("press hangar _listItemPrefab_1/SlotButton");
                player.Do("click hangar OpenInfoPanel");
                player.WaitFor("_titleNameText: \"Prospector. Уровень 2\"");
                player.Do("press infopanel Параметры");
                player.WaitFor("Сигнатура корабля: 20");
                player.Do("press infopanel Требуемые навыки");
                player.WaitFor("Требуемый навык: Piloting. Минимальный уровень: 2");
            }
        }

        [Fact]
        public void DockPlatform_ShowsItsNameAndContainersThatFollowTheStorage()
        {
            using (var player = Player.Docked())
            {
                // Before anything moves, the dock platform shows six containers, matching the six
                // storage entries.
                player.WaitFor("== dock platform _yourDockPlatform: \"Док A-1\", containers 6");
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("SlotButton: \"Fuel\"");
                player.Do("press storage Fuel");
                player.Do("click storage ItemToCargo");
                SendCount(player, 5);
                // The drop from six containers to five follows the storage entry count once the
                // Fuel entry has gone to cargo.
                player.WaitFor("== dock platform _yourDockPlatform: \"Док A-1\", containers 5");
            }
        }

        [Fact]
        public void ItemsThatDoNotFit_CountStopsAtTheFreeCargo_PickOffersWhatTheSlotTakes_AndAMissingSkillRefuses()
        {
            using (var player = Player.Docked(setUp: (world, pilot) =>
                   {
                       // The Prospector becomes the current ship, its cargo is nearly filled with
                       // 380 ore, and storage gets Iron and a Mining Laser Mk2 for the checks
                       // below.
                       var hull = world.Ships(pilot).Single(s => s.Type == "Prospector");
                       world.ChangeShip(pilot, hull.Id);
                       hull.UserShipEquipment.RemoveAll(e => e.SlotId == 4000 || e.SlotId == 4002); // a free slot of size 1 and one of size 2
                       World.Put(world.Cargo(hull), "Ferrite Ore", 380);
                       World.Put(world.Storage(pilot), "Iron", 300);
                       World.Put(world.Storage(pilot), "Mining Laser Mk2", 1);
                   }))
            {
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("SlotButton: \"Iron\"");
                player.Do("press storage Iron");
                player.Do("click storage ItemToCargo");
                player.WaitFor("_maxText: \"200\""); // 20 free ÷ 0.1 a piece
                // Asking for 300 moves only the 200 that fit, leaving 100 Iron in storage at row
                // 6.
                SendCount(player, 300);
                player.WaitFor("_listItemPrefab_6/CountBackground: \"100\"");
                Assert.Equal(100, Stock(player, "Iron"));

                player.Do("click fastpanel OpenUIByName Equipment");
                player.WaitFor("EquipmentUI (EquipmentTab)");
                // Row 0 is the freed slot of size 1. Its pick lists only the tractor beam and
                // leaves out Mining Laser Mk2.
                PickForSlot(player, 5, 0);
                string pick = player.WaitFor("_itemCountText: \"Предметов: 1\"");
                Assert.Contains("SlotButton: \"Basic Tractor Beam\"", pick);
                Assert.DoesNotContain("SlotButton: \"Mining Laser Mk2\"", pick);
                player.Do("click seletectitem Close");

                // Row 2 is the slot of size 2, and its pick offers both items. Sending the laser
                // is refused because its skill is not learned, so the laser stays in storage.
                PickForSlot(player, 5, 2);
                player.WaitFor("_itemCountText: \"Предметов: 2\"");
                player.Do("press seletectitem Mining Laser Mk2");
                player.Do("click seletectitem Send");
                player.WaitFor("Не изучен навык");
                Assert.Equal(1, Stock(player, "Mining Laser Mk2"));
            }
        }

        [Fact]
        public void Refill_DearerThanTheWallet_WarnsFirst_ThenFillsIntoDebt()
        {
            // From 1000 fuel, filling the tank costs 1000 credits against a wallet of 100.
            using (var player = Player.Docked(setUp: (world, pilot) =>
                   {
                       pilot.Wallet = 100;
                       pilot.CurrentShip.CurrentFuel = 1000;
                   }))
            {
                player.Do("click fastpanel OpenUIByName Equipment");
                player.WaitFor("_refuelButton/_textField2: \"1000 кр.\"");
                player.Do("click equipment Refuel");
                player.WaitFor("Малое кол-во денег на счете");
                // The alert only warns. Once it is closed, the refill goes ahead and leaves the
                // wallet at 100 - 1000 = -900.
                player.CloseAlert();

                player.WaitFor("PlayerShipFuelProgressBar/LabelValue: \"2000\"");
                Assert.Equal(-900, Pilot(player).Wallet);
            }
        }
    }
}
