/*
 * Flies a new pilot's ship in space through text commands and taps on screen positions read from
 * the client's scene dump, and checks the server's World under its lock. InSpace launches from the
 * station; InWorld and Until read the world under the lock. SelectInOverview, Tap and Lock pick
 * and target objects through the function panel, whose slot numbers the tests press directly. A
 * second pilot of the same account joins through another launcher, so the multi-pilot tests see
 * one world from two clients. Several tests pause for a fixed time so that the client draws what
 * the server already holds.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// In space (jobs.md §5 E): undock, flight, selection, overview, targets, modules, mining, scanner, loot, jettison, dock,
    /// self-destruct, death and rescue, the world around, camera zoom. The new pilot's ship carries (in this order of active
    /// modules) an asteroid scanner, a light laser and a miner laser; the function panel shows five slots a page: the overview,
    /// the selected object's functions (Unselect, then Target, Dock or Loot), then the modules.
    /// </summary>
    public class SpaceTests
    {
        /// <summary>
        /// The bot ship's name: the overview shows it after "Корабль " and sprites carry it after
        /// "#player_#".
        /// </summary>
        const string Drone = "Drone 1-2";

        /// <summary>Launches a docked pilot whose ship passes the pre-flight check: in space, with the function panel.</summary>
        static Player InSpace(Player player)
        {
            // Returns once the function panel shows; a ship that fails the pre-flight check stays
            // on the warning, as the undock test shows.
            player.Do("click fastpanel OpenUIByName UndockCheck");
            player.WaitFor("== FunctionPanelView");
            return player;
        }

        /// <summary>
        /// Finds a character by the shared account login and its name; other pilots of that account
        /// pass their own name.
        /// </summary>
        static Character Pilot(Player player, string name = "Kira Nova") => player.Server.World.Character(Player.Email, name);

        /// <summary>
        /// Every read goes through the world lock, so the lambda sees the server's state between
        /// updates.
        /// </summary>
        static T InWorld<T>(Player player, Func<World, T> read)
        {
            lock (player.Server.World)
                return read(player.Server.World);
        }

        static World.Place Place(Player player) => InWorld(player, w => w.PlaceOf(Pilot(player)));

        /// <summary>Waits for the stand-in server's world to reach a state.</summary>
        static void Until(Player player, Func<World, bool> condition, double seconds = 20)
        {
            // Polls every 200 ms, 20 seconds by default; longer waits pass their own limit.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!InWorld(player, condition))
            {
                Assert.True(DateTime.Now < end, "the server's world did not reach the state");
                Thread.Sleep(200);
            }
        }

        /// <summary>Looks at the space screen until it no longer shows <paramref name="text"/>.</summary>
        static void WaitUntilGone(Player player, string text) => player.WaitWithout("== FunctionPanelView", text);

        /// <summary>Where the screen shows an object (`show`, "tap x y").</summary>
        static string Point(string screen, string name) =>
            Regex.Matches(screen, Regex.Escape(name) + @"\S* \[\w+\] at (-?\d+ -?\d+)").Last().Groups[1].Value;

        /// <summary>Taps an object where the screen shows it (asteroids turn slowly on their orbits).</summary>
        static void Tap(Player player, string name) => player.Do("tap " + Point(player.WaitFor(name), name));

        /// <summary>Selects an object of the overview (its title) and goes back to space.</summary>
        static void SelectInOverview(Player player, string title)
        {
            // Slot 0 opens the overview; the row is pressed, chosen with SelectObject and the
            // overview closed.
            player.Do("press functionpanel _functionSlotUIList_0");
            player.WaitFor(title);
            player.Do("press overview " + title);
            player.Do("click overview SelectObject");
            player.Do("click overview Close");
            // An "Unselect" in slot 1 confirms the selection reached the function panel.
            player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
        }

        /// <summary>Locks the selected object (the Target function) and waits until the lock is complete.</summary>
        static void Lock(Player player, int count = 1)
        {
            // Slot 2 holds Target whenever a lockable object is selected.
            player.Do("press functionpanel _functionSlotUIList_2");
            // The lock is done when the server holds exactly count targets for the pilot and every
            // one's finish time, in ticks, has passed.
            Until(player, w => w.Targets.TryGetValue("Kira Nova", out var t) && t.Count == count && t.All(x => x.TargetingFinishTime < DateTime.Now.Ticks));
            // Gives the client a second to show the finished lock.
            Thread.Sleep(1000);
        }

        [Fact]
        public void Undock_APreflightWarningWaitsForTheLaunch_ThenTheShipFliesOutOfTheStation()
        {
            // A fuel tank at 500 triggers the pre-flight warning, so the launch waits for a
            // confirmation.
            using (var player = Player.Docked(setUp: (w, kira) => kira.CurrentShip.CurrentFuel = 500))
            {
                player.Do("click fastpanel OpenUIByName UndockCheck");
                player.WaitFor("Топливный бак неполный.");
                // The warning alone does not undock; the pilot stays in the station until the
                // confirmation.
                Assert.True(Pilot(player).InStation);

                player.Do("click undockcheck Undock");
                player.WaitFor("Стыковочные операции...");
                // The ship shows at 400 300, the middle of the screen, next to the station at 0 m.
                Assert.Contains("[Player] at 400 300", player.WaitFor("Select Station\\n0 m"));
                Assert.False(Pilot(player).InStation);
            }
        }

        [Fact]
        public void Fly_ATapSetsTheCourse_TheShipTurnsFliesAndStops_WhereTheServerHasIt()
        {
            using (var player = InSpace(Player.Docked()))
            {
                player.Do("tap 700 300"); // five units to the right of the station
                // The server must have finished the flight with the ship more than three units
                // right of the station.
                Until(player, w => w.Flight(Pilot(player)).IsFinishPoint() && Pilot(player).X > 3);
                var kira = Pilot(player);
                // Facing right means an angle between -120 and -45 degrees.
                Assert.InRange(kira.CurrentShip.CurrentAngle, -120, -45); // turned to the right
                Thread.Sleep(1000);
                // Reads the station's range in metres from the selection label.
                int range = int.Parse(Regex.Match(player.WaitFor("Select Station"), @"Select Station\\n(\d+) m").Groups[1].Value);
                // One world unit is 100 m: a ship at X 5, Y 0 must show 500 m, within 3.
                Assert.InRange(range, 100 * Math.Sqrt(kira.X * kira.X + kira.Y * kira.Y) - 3, 100 * Math.Sqrt(kira.X * kira.X + kira.Y * kira.Y) + 3);
            }
        }

        [Fact]
        public void Select_ATapOnAnAsteroidOrTheStationShowsItsFunctions_AndTheOwnShipUnselects()
        {
            using (var player = InSpace(Player.Docked()))
            {
                Tap(player, "#asteroid_#1");
                var screen = player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
                Assert.Contains("_navigationLabelText: \"1 / 2\"", screen); // overview, Unselect, Target and the three modules

                // Picking the station puts Dock in slot 2.
                player.Do("click inspace SelectStationPanel");
                player.WaitFor("_functionSlotUIList_2: \"Dock\"");

                // Slot 1's Unselect clears the selection, and with it the Unselect slot.
                player.Do("press functionpanel _functionSlotUIList_1");
                WaitUntilGone(player, "Unselect");
            }
        }

        [Fact]
        public void Overview_ListsTheObjectsByRange_FiltersThem_AndSelectsOne()
        {
            using (var player = InSpace(Player.Docked()))
            {
                player.Do("press functionpanel _functionSlotUIList_0");
                var screen = player.WaitFor("Корабль " + Drone);
                // The slot titles in the order the overview lists them, nearest first.
                var titles = Regex.Matches(screen, @"SlotButton: ""([^""]+)""").Select(m => m.Groups[1].Value).ToList();
                // By range: the station, the drone, then the three asteroids.
                Assert.Equal(new[] { "Станция Aurora Prime", "Корабль " + Drone, "Астероид", "Астероид", "Астероид" }, titles);

                player.Do("press overview _filterButtons_4/_button"); // asteroids off
                Assert.DoesNotContain("SlotButton: \"Астероид\"", player.WaitFor("Корабль " + Drone));

                // Pressing a row only shows it in the selected-object text; SelectObject makes it
                // the selection.
                player.Do("press overview Корабль " + Drone);
                player.WaitFor("_selectedObjectText: \"Корабль " + Drone + "\\nНа расстоянии");
                player.Do("click overview SelectObject");
                player.Do("click overview Close");
                player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
            }
        }

        [Fact]
        public void Targets_TheLockRunsUntilTheServersTime_AFourthIsRefused_AndAnUnlockMovesTheOthersUp()
        {
            using (var player = InSpace(Player.Docked()))
            {
                SelectInOverview(player, "Корабль " + Drone);
                // Starts the drone's lock; the loop below waits until the target icon shows a fill
                // percentage.
                player.Do("press functionpanel _functionSlotUIList_2");
                var end = DateTime.Now.AddSeconds(20); // the lock under way: the target's icon fills
                while (!Regex.IsMatch(player.WaitFor("_targetUIList_0/NameText"), @"_targetUIList_0/FadeImage: [^\n]*\d+ %"))
                    Assert.True(DateTime.Now < end, "no lock progress");
                // Lock then waits for the server to finish this first target.
                Lock(player);
                // Two more asteroids make the target count 2, then 3.
                foreach (var (asteroid, count) in new[] { ("#asteroid_#2", 2), ("#asteroid_#3", 3) })
                {
                    Tap(player, asteroid);
                    player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
                    Lock(player, count);
                }
                player.WaitFor("_targetUIList_2/NameText: \"Asteroid\"");

                // A fourth target is attempted; after a second the server still holds three.
                Tap(player, "#asteroid_#1");
                player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
                player.Do("press functionpanel _functionSlotUIList_2");
                Thread.Sleep(1000);
                Assert.Equal(3, InWorld(player, w => w.Targets["Kira Nova"].Count));

                SelectInOverview(player, "Корабль " + Drone); // the drone's lock off: the asteroids move up a slot
                player.Do("press functionpanel _functionSlotUIList_2");
                // The server list drops to two; the client then empties the third slot.
                Until(player, w => w.Targets["Kira Nova"].Count == 2);
                WaitUntilGone(player, "_targetUIList_2/NameText");
                var screen = player.WaitFor("_targetUIList_1/NameText");
                Assert.Contains("_targetUIList_0/NameText: \"Asteroid\"", screen);
                Assert.DoesNotContain("text ShieldProgressBar/", screen); // no bars of the drone for an asteroid

                Tap(player, "#asteroid_#1"); // a new lock takes the third slot and fills it as the server answers
                player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
                player.Do("press functionpanel _functionSlotUIList_2");
                end = DateTime.Now.AddSeconds(20);
                while (!Regex.IsMatch(player.WaitFor("_targetUIList_2/NameText"), @"_targetUIList_2/FadeImage: [^\n]*\d+ %"))
                    Assert.True(DateTime.Now < end, "no lock progress in the third slot");
            }
        }

        [Fact]
        public void Modules_AWeaponWithoutEnergyStops_WithEnergyItHitsTheShield_AndAShipWithoutArmorLeavesAWreck()
        {
            using (var player = InSpace(Player.Docked()))
            {
                SelectInOverview(player, "Корабль " + Drone);
                Lock(player);
                var ship = Pilot(player).CurrentShip;
                var reactor = ship.UserShipEquipment.First(e => e.ItemName == "Basic Reactor");
                lock (player.Server.World)
                {
                    ship.UserShipEquipment.Remove(reactor); // no recharge
                    ship.CurrentEnergy = 0;
                }
                player.Do("press functionpanel _functionSlotUIList_4"); // the light laser: the server stops it
                player.WaitFor("PlayerShipEnergyProgressBar/LabelValue: \"0 / 0\"");
                player.Do("press functionpanel _functionSlotUIList_4"); // the client's own check: nothing is sent
                Thread.Sleep(1500);
                // With no energy neither press reached the drone: its shield is still 100.
                Assert.Equal(100, InWorld(player, w => Place(player).Bot.CurrentShip.Shield));

                lock (player.Server.World)
                {
                    // With the reactor back and 50 energy, the server's next recharge must arrive
                    // before firing.
                    ship.UserShipEquipment.Add(reactor);
                    ship.CurrentEnergy = 50;
                }
                Until(player, w => ship.CurrentEnergy > 50); // the next recharge, which the server sends
                // Gives the client time to show the recharged energy, which its own check needs
                // before sending.
                Thread.Sleep(1000);
                player.Do("press functionpanel _functionSlotUIList_4");
                // One hit takes 20 from the drone's shield of 100.
                player.WaitFor("ShieldProgressBar/LabelValue: \"80 / 100\"");
                player.WaitFor("_functionSlotUIList_4: \"1\""); // active on target 1

                // Shield and armor of 5 let the laser's next cycle destroy the drone.
                lock (player.Server.World)
                    Place(player).Bot.CurrentShip.Shield = Place(player).Bot.CurrentShip.Armor = 5;
                // Up to 30 seconds for the wreck to appear and the drone's sprite to go.
                Assert.DoesNotContain("#player_#" + Drone, player.WaitFor("#wreck_#", 30));
                Assert.Null(Place(player).Bot);
                // The drone leaves a wreck carrying Ferrite Ore.
                Assert.Contains(Place(player).Wrecks, w => w.ShipName == Drone && w.ItemsForLoot.Any(i => i.ItemName == "Ferrite Ore"));
            }
        }

        [Fact]
        public void Mine_TheMinerLaserOnALockedAsteroidBringsOreIntoTheCargo_AndTheAsteroidShrinks()
        {
            using (var player = InSpace(Player.Docked()))
            {
                Tap(player, "#asteroid_#1");
                player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
                Lock(player);
                // The miner laser is the sixth slot, so it sits on the panel's second page at slot
                // 0.
                player.Do("press functionpanel _navigationToRightButton");
                player.WaitFor("_navigationLabelText: \"2 / 2\"");
                player.Do("press functionpanel _functionSlotUIList_0"); // the miner laser, a cycle each ten seconds
                Until(player, w => w.Cargo(Pilot(player).CurrentShip).Any(i => i.ItemName == "Ferrite Ore"));
                // A second press stops the laser; the server then shows no module active.
                player.Do("press functionpanel _functionSlotUIList_0");
                Until(player, w => !Pilot(player).CurrentShip.UserShipEquipment.Any(m => m.IsActiveNow));
                // Single: mining put exactly one stack into the cargo.
                int mined = InWorld(player, w => w.Cargo(Pilot(player).CurrentShip).Single().Count);
                // The check takes asteroid 1 to start with 100 ore, so mining 20 must leave 80.
                Assert.Equal(100 - mined, InWorld(player, w => Place(player).Asteroids.First(a => a.Id == 1).ItemsForLoot[0].Count));

                player.Do("click fastpanel OpenUIByName Cargo");
                var screen = player.WaitFor("_titleText: \"Трюм\"");
                Assert.Contains("SlotButton: \"Ferrite Ore\"", screen);
                Assert.Contains("CountBackground: \"" + mined + "\"", screen);
            }
        }

        [Fact]
        public void Scan_TheScannerOnALockedAsteroidShowsWhatItHolds_OnlyScannedOnesOnRequest()
        {
            // Asteroid 2 also gets 40 Ferrite Ore, so it holds two ores.
            using (var player = InSpace(Player.Docked(setUp: (w, kira) =>
                       w.PlaceOf(kira).Asteroids.First(a => a.Id == 2).ItemsForLoot.Add(new CommonItem { ItemName = "Ferrite Ore", Count = 40, CurrentHP = 100 }))))
            {
                Tap(player, "#asteroid_#2");
                player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
                Lock(player);
                player.Do("press functionpanel _functionSlotUIList_3"); // the asteroid scanner
                var screen = player.WaitFor("Астероид\\nСканирование производилось");
                Assert.Contains("SlotButton: \"Cupric Ore\"", screen);
                // The scanned asteroid's list shows Cupric Ore with a count of 100.
                Assert.Contains("CountBackground: \"100\"", screen);
                // One scanner screen runs from its "== …(ScannerUIViewLogic)" header over its
                // indented lines up to the next "=="; the first one with a scan result is taken,
                // so older drawings don't add slots.
                string scanner = Regex.Matches(screen, "== [^\n]*\\(ScannerUIViewLogic\\)\n(?:  [^\n]*\n)*(?===)").First(m => m.Value.Contains("Сканирование производилось")).Value; // one show's
                // The two asteroids never scanned show as "?".
                Assert.Equal(2, Regex.Matches(scanner, "SlotButton: \"\\?\"").Count); // the two not scanned

                player.Do("press scanner ?"); // another asteroid: only its contents
                screen = player.WaitFor("Астероид\\nСканирование не производилось.");
                Assert.Contains("SlotButton: \"Ferrite Ore\"", screen);
                Assert.DoesNotContain("Cupric Ore", screen);

                player.Do("type scanner _onlyScannedObjects on");
                player.Do("click scanner UpdateCheckBox");
                // With the toggle on, only scanned asteroids are listed, so no "?" row remains.
                player.WaitFor("toggle _onlyScannedObjects: on");
                Assert.DoesNotContain("SlotButton: \"?\"", player.WaitFor("Asteroid 500m"));
                // 40 is the Ferrite Ore count of the scanned asteroid, shown besides its Cupric
                // Ore.
                player.WaitFor("CountBackground: \"40\""); // the scanned one's both ores, more than the one asteroid listed
            }
        }

        [Fact]
        public void Loot_AWreckOutOfRangeShowsTheLootRadius_OneInRangeGivesItsItemsToTheCargo()
        {
            // The far wreck at four units is out of loot range; the near one at 0.5 units is in
            // range. Its 1000 Food is more than the hold can take.
            using (var player = Player.Docked(setUp: (w, kira) =>
                   {
                       var place = w.PlaceOf(kira);
                       place.Wrecks.Add(new Wreck { Id = 90, CharacterName = "Old", ShipName = "Far", X = 4, Y = 0, ViewType = 1, ItemsForLoot = new() { new CommonItem { ItemName = "Food", Count = 3 } } });
                       place.Wrecks.Add(new Wreck { Id = 91, CharacterName = "Old", ShipName = "Near", X = 0.5, Y = 0, ViewType = 1, ItemsForLoot = new() { new CommonItem { ItemName = "Medications", Count = 5 }, new CommonItem { ItemName = "Food", Count = 1000 } } });
                   }))
            {
                InSpace(player);
                SelectInOverview(player, "Обломки корабля Far");
                // Loot on the far wreck shows only the loot radius: after a pause no wreck window
                // may be open.
                player.Do("press functionpanel _functionSlotUIList_3"); // Loot
                Thread.Sleep(1500);
                Assert.DoesNotContain("Остов корабля", player.WaitFor("== FunctionPanelView"));

                SelectInOverview(player, "Обломки корабля Near");
                player.Do("press functionpanel _functionSlotUIList_3");
                player.WaitFor("_titleText: \"Остов корабля\"");
                // Takes 2 of the near wreck's 5 Medications, leaving 3 on the wreck.
                player.Do("press containerandwreck Medications");
                player.Do("click containerandwreck ItemTo");
                player.WaitFor("ItemCountUI");
                player.Do("type itemcount _countInputField 2");
                player.Do("click itemcount CountTextUpdate");
                player.Do("click itemcount Send");
                player.WaitFor("CountBackground: \"3\"");
                Until(player, w => w.Cargo(Pilot(player).CurrentShip).Any(i => i.ItemName == "Medications" && i.Count == 2));

                player.Do("press containerandwreck Food"); // more than the hold takes: the panel offers what fits, the wreck keeps its count
                player.Do("click containerandwreck ItemTo");
                player.WaitFor("ItemCountUI");
                // The count panel is closed without sending, so the wreck keeps all its Food.
                player.Do("click itemcount Close");
                player.Do("click viewglobal CloseCurrentView");
                Tap(player, "#asteroid_#1"); // the miner's ore redraws the wreck's list from what the client holds
                player.WaitFor("_functionSlotUIList_1: \"Unselect\"");
                Lock(player);
                player.Do("press functionpanel _navigationToRightButton");
                player.WaitFor("_navigationLabelText: \"2 / 2\"");
                player.Do("press functionpanel _functionSlotUIList_0");
                Until(player, w => w.Cargo(Pilot(player).CurrentShip).Any(i => i.ItemName == "Ferrite Ore"));
                player.Do("click fastpanel OpenUIByName Wreck");
                // The redrawn wreck still lists 1000 Food.
                Assert.Contains("CountBackground: \"1000\"", player.WaitFor("_titleText: \"Остов корабля\""));
            }
        }

        [Fact]
        public void Jettison_ItemsFromTheCargoFloatInAContainer_WhichIsLootedBackAndGoes()
        {
            // The cargo starts with 6 Food.
            using (var player = InSpace(Player.Docked(setUp: (w, kira) => World.Put(w.Cargo(kira.CurrentShip), "Food", 6))))
            {
                player.Do("click fastpanel OpenUIByName Cargo");
                player.WaitFor("SlotButton: \"Food\"");
                player.Do("press containerandwreck Food");
                // Jettisoning 4 of 6 leaves 2 in the hold and puts a container into space.
                player.Do("click containerandwreck ItemFromCargo");
                player.WaitFor("ItemCountUI");
                player.Do("type itemcount _countInputField 4");
                player.Do("click itemcount CountTextUpdate");
                player.Do("click itemcount Send");
                player.WaitFor("#container_#");
                player.WaitFor("CountBackground: \"2\"");

                player.Do("click viewglobal CloseCurrentView");
                SelectInOverview(player, "Контейнер");
                player.Do("press functionpanel _functionSlotUIList_3"); // Loot
                player.WaitFor("_titleText: \"Контейнер\"");
                player.Do("press containerandwreck Food");
                player.Do("click containerandwreck ItemTo");
                player.WaitFor("ItemCountUI");
                // Sending the panel's offered count brings all 4 back: 6 in the hold, and the
                // empty container is removed.
                player.Do("click itemcount Send");
                Until(player, w => w.Cargo(Pilot(player).CurrentShip).Any(i => i.ItemName == "Food" && i.Count == 6) && Place(player).Containers.Count == 0);
                // The space screen must lose the container's sprite.
                player.WaitWithout("Предметов: 0", "#container_#");
            }
        }

        [Fact]
        public void Dock_OutOfRangeAlerts_WithinRangeTheLoadingLeadsToTheStation()
        {
            using (var player = InSpace(Player.Docked()))
            {
                player.Do("tap 700 300");
                // Over four units from the station, beyond its docking zone.
                Until(player, w => w.Flight(Pilot(player)).IsFinishPoint() && Pilot(player).X > 4);
                player.Do("click inspace SelectStationPanel");
                player.WaitFor("_functionSlotUIList_2: \"Dock\"");
                player.Do("press functionpanel _functionSlotUIList_2");
                // Dock out of range brings an alert, which must be closed before the next tap.
                player.WaitFor("Необходимо находиться в стыковочной зоне");
                player.CloseAlert();

                // Tapping the station's collider flies the ship back next to the station.
                player.Do("tap " + Point(player.WaitFor("[Station]"), "SelectStationCollider"));
                Until(player, w => w.Flight(Pilot(player)).IsFinishPoint() && Pilot(player).X < 1);
                player.Do("press functionpanel _functionSlotUIList_2");
                // In range, the loading text appears and the docked view follows.
                player.WaitFor("Запрос и стыковка");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
                Assert.True(Pilot(player).InStation);
            }
        }

        [Fact]
        public void SelfDestruct_TheCountdownCanBeCancelled_ElseTheShipBlowsUpAndTheCapsuleReachesTheStation()
        {
            using (var player = InSpace(Player.Docked()))
            {
                player.Do("click EquipmentUI SelfDestruct");
                // The countdown appears; Cancel must remove it.
                player.WaitFor("_selfDestructUI/TimerText: \"0");
                player.Do("press inspace CancelButton");
                Assert.DoesNotContain("_selfDestructUI", player.WaitFor("Select Station"));
                // Five seconds without a wreck prove the cancelled countdown did nothing.
                Thread.Sleep(5000);
                Assert.Empty(Place(player).Wrecks);

                // Left to run, the countdown destroys the ship: one wreck, then the rescue
                // message.
                player.Do("click EquipmentUI SelfDestruct");
                player.WaitFor("Ваш корабль был уничтожен. Галлактический спасательный корпус доставит вашу спасательную капсулу на станцию", 30);
                Assert.Single(Place(player).Wrecks);
                player.Do("press inspace _openStationButton");
                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)", 30);
                var kira = Pilot(player);
                Assert.True(kira.InStation);
                // The capsule's pilot is back in the station and its ship's armor is back at 200.
                Assert.Equal(200, kira.CurrentShip.Armor);
            }
        }

        /// <summary>A second pilot of the same account, docked at the same station, on a second launcher.</summary>
        static Player SecondPilot(Player first, string name)
        {
            // This character is created without taking the world lock, unlike every other world
            // change in this file.
            first.Server.World.CreateCharacter(Player.Email, new CreateCharacter { CharacterName = name, AvatarId = 2, StartClass = 1 });
            // A second launcher on the same server, logged in with the same account.
            var second = new Player(server: first.Server).Start();
            second.LogIn();
            second.WaitFor("Новое в версии 0.2.15");
            second.Do("click aboutversion Close");
            // Index 1 picks the character just created, as the second in the list.
            second.Do("click selectcharacter SelectCharacter 1");
            second.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
            return second;
        }

        [Fact]
        public void WorldAround_TwoPilotsSeeEachOtherUndockFlyAndDock_WithTheDroneAndTheAsteroids()
        {
            using (var kira = InSpace(Player.Docked()))
            using (var ari = InSpace(SecondPilot(kira, "Ari Vell")))
            {
                // The second pilot sees the first pilot's ship, the drone's ship and asteroid 3,
                // which is drawn with the [Wreck] kind.
                var screen = ari.WaitFor("#player_#Kira Nova_Sprite [Ship]");
                Assert.Contains("#player_#" + Drone + "_Sprite [Ship]", screen);
                Assert.Contains("#asteroid_#3 [Wreck]", screen);
                kira.WaitFor("#player_#Ari Vell_Sprite [Ship]");

                kira.Do("tap 700 300");
                Until(kira, w => w.Flight(Pilot(kira)).IsFinishPoint() && Pilot(kira).X > 4);
                // The second client must draw the first pilot's ship where its flight ended.
                ari.WaitFor("#player_#Kira Nova_Sprite [Ship] at 700 300");

                ari.Do("click inspace SelectStationPanel");
                ari.Do("press functionpanel _functionSlotUIList_2");
                ari.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
                // Once the second pilot docks, its ship leaves the first pilot's screen.
                WaitUntilGone(kira, "#player_#Ari Vell");
            }
        }

        [Fact]
        public void Death_AnotherPilotsFireTakesTheArmor_ThePilotIsRescuedToTheStationWithTheShipRepaired()
        {
            using (var kira = InSpace(Player.Docked()))
            using (var ari = InSpace(SecondPilot(kira, "Ari Vell")))
            {
                kira.WaitFor("#player_#Ari Vell");
                SelectInOverview(kira, "Корабль Ari Vell");
                Lock(kira);
                // Shield 0 and armor 15 let one laser cycle destroy the ship.
                lock (kira.Server.World)
                    Pilot(kira, "Ari Vell").CurrentShip.Shield = 0;
                lock (kira.Server.World)
                    Pilot(kira, "Ari Vell").CurrentShip.Armor = 15;
                kira.Do("press functionpanel _functionSlotUIList_4"); // the light laser
                ari.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)"); // the capsule's pilot waits at the station
                kira.WaitFor("#wreck_#");
                // The destroyed pilot gets a rescue entry on the server.
                Assert.True(InWorld(kira, w => w.Rescues.ContainsKey("Ari Vell")));

                // The rescue takes World.RescueSeconds; ten more seconds cover the polling.
                Until(kira, w => Pilot(kira, "Ari Vell").InStation, World.RescueSeconds + 10);
                Assert.Equal(200, Pilot(kira, "Ari Vell").CurrentShip.Armor);
            }
        }

        [Fact]
        public void Zoom_TheButtonsScaleTheSpaceCameraInSteps_WithinBounds()
        {
            using (var player = InSpace(Player.Docked()))
            {
                player.Do("tap 700 300"); // away from the station, which then shows left of the ship
                Until(player, w => w.Flight(Pilot(player)).IsFinishPoint() && Pilot(player).X > 3);
                Thread.Sleep(1500); // the client's flight ends as well
                // Horizontal distance in pixels from the screen middle, x 400, to the station
                // drawn to its left.
                int Distance() => 400 - int.Parse(Point(player.WaitFor("SelectStationCollider"), "SelectStationCollider").Split(' ')[0]);
                int before = Distance();
                player.Do("press inspace _scaleMinusButton");
                // Zooming out from a half height of 5 to 6 shrinks distances to 5/6: 300 px become
                // 250.
                Assert.InRange(Distance(), before * 5 / 6 - 2, before * 5 / 6 + 2); // half height 5 → 6
                // Five presses inward stop at a half height of 3: 300 px become 500, i.e. 5/3 of
                // the start.
                for (int i = 0; i < 5; i++)
                    player.Do("press inspace _scalePlusButton");
                Assert.InRange(Distance(), before * 5 / 3 - 2, before * 5 / 3 + 2); // down to 3, no further
            }
        }
    }
}
