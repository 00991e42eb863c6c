/*
 * Drives the client UI end to end through a Player docked at a station, for skills, blueprints and
 * production. Each test may seed the server's World through the setUp callback, then issues UI
 * commands with Player.Do and waits for screen text with Player.WaitFor. Afterwards it reads the
 * World directly. Checks on the World go through Until, which polls under the World's lock until
 * the server has applied the request. The helpers expect an order: a tab is opened before its
 * search, load or blueprint helpers are used, and a blueprint is shown before OpenProduction.
 */
using System;
using System.Linq;
using System.Threading;
using GameServer;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Skills, blueprints and production at the station (jobs.md J37–J43), through the launcher and the stand-in server.</summary>
    public class SkillsAndProductionTests
    {
        // A new pilot's storage holds this chip and this blueprint; the blueprint needs Engineering 1.
        const string Chip = "Engineering#Skills#1", Blueprint = "Mining Laser Mk2#Scheme";

        /// <summary>
        /// Opens the character window from the fast panel and switches to the skills tab. Each
        /// WaitFor holds until that step's result is on screen, so the next command does not arrive
        /// too early.
        /// </summary>
        static void OpenSkills(Player player)
        {
            player.Do("click fastpanel OpenUIByName CharacterTabController");
            player.WaitFor("\"Навыки\"");
            player.Do("press characterTabController Навыки");
            player.WaitFor("== Skills (SkillsTab)");
        }

        /// <summary>The terminal's blueprints and production: the production tab first, then the blueprints tab.</summary>
        static void OpenSchemes(Player player)
        {
            // Leaves the player on the schemes tab; tests that need production press the first
            // title button themselves.
            player.Do("click fastpanel OpenUIByName Production");
            player.WaitFor("== Production (ProductionTab)");
            player.Do("press productionandschemes _tabTitleList_1/TitleButton");
            player.WaitFor("== Schemes (SchemesTab)");
        }

        /// <summary>The search of a tab (skills or schemes) for a text; the screen after it.</summary>
        static string Find(Player player, string tab, string text)
        {
            // Types the query into the tab's search field and submits it. The returned screen is
            // the first one that shows the field holding the text, and callers look in it for
            // results.
            player.Do("type " + tab + " _marketFindInputField " + text);
            player.Do("click " + tab + " Find");
            return player.WaitFor("input _marketFindInputField: \"" + text + "\"");
        }

        /// <summary>The tab's load button: a pick among the storage's chips or blueprints, sent.</summary>
        static void LoadFromStorage(Player player, string tab, string item)
        {
            // Opens the storage picker filtered for the tab, picks the item by name and sends it.
            // Nothing waits afterwards, so callers confirm the result with Until or a later
            // WaitFor.
            player.Do("click " + tab + " OpenFilteredStorageForLoad");
            player.WaitFor("SeletectItemUI (SelectItemListUI)");
            player.Do("press selectitem " + item);
            player.Do("click selectitem Send");
        }

        static void ShowBlueprint(Player player, string group, string item)
        {
            // Walks the schemes tree from the equipment root through the group to the item, then
            // waits for the info text that appears only once a blueprint is selected.
            player.Do("press schemes Оборудование");
            player.Do("press schemes " + group);
            player.Do("press schemes " + item);
            player.WaitFor("_schemeInfoText: \"Время производства предмета");
        }

        /// <summary>Waits until the stand-in's world holds what the player's request changed.</summary>
        static void Until(World world, Func<bool> done, double seconds = 20)
        {
            // Polls every 100 ms, holding the world's lock while done reads it. Once the deadline
            // passes with done still false, the assert fails the test.
            var end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                lock (world)
                    if (done())
                        return;
                Assert.True(DateTime.Now < end, "the stand-in did not change");
                Thread.Sleep(100);
            }
        }

        /// <summary>From the skills tab, the loaded Engineering's info panel and its button that queues the next level.</summary>
        static void QueueEngineering(Player player)
        {
            OpenSkills(player);
            player.Do("press skills Навыки");
            player.WaitFor("button 1/SlotButton: \"Engineering\"");
            player.Do("press skills Engineering");
            player.WaitFor("_descriptionText: \"Engineering\\nИнженерное дело"); // the panel's tabs find the skill by its full name
            player.WaitFor("\"Добавить навык в очередь изучения\"");
            // The first action button of the panel queues the next level; callers confirm the
            // queue through Until or the screen.
            player.Do("click infopanel ActionForButton1Click");
        }

        /// <summary>
        /// Loads the chip straight into the pilot's skills, so Engineering is present at load level
        /// 1 before the UI opens.
        /// </summary>
        static void LoadChip(World world, Character pilot) => world.LoadSkill(pilot, new CommonItem { ItemName = Chip });

        static void LoadBlueprintAndComponents(World world, Character pilot, int iron = 30)
        {
            // Loads the blueprint directly and fills the storage. With the default 30 iron, 20
            // copper and 20 silicon, iron is the limit: 3 items at 10 each.
            world.LoadProductionScheme(pilot, new CommonItem { ItemName = Blueprint });
            World.Put(world.Storage(pilot), "Iron", iron);
            World.Put(world.Storage(pilot), "Copper", 20);
            World.Put(world.Storage(pilot), "Silicon", 20);
        }

        /// <summary>
        /// Finds the docked pilot in the World by the player's email and character name; it is
        /// looked up again on each use rather than kept.
        /// </summary>
        static Character Pilot(Player player) => player.Server.World.Character(Player.Email, "Kira Nova");

        [Fact]
        public void SkillTree_ShowsTheLoadedSkills_FindsOne_AndGoesBackUp()
        {
            using (var player = Player.Docked(setUp: LoadChip))
            {
                // The setup loaded Engineering, so the skill list has an entry; going up from
                // there reaches the catalog's top level.
                OpenSkills(player);
                player.Do("press skills Навыки");
                player.WaitFor("button 1/SlotButton: \"Engineering\"");
                player.Do("click skills UpToParentLevel");
                player.WaitFor("Это верхний уровень каталога");

                // A three-letter part of the name finds the skill. Choosing it opens its node, and
                // after the search is reset, going up returns to the list with Engineering.
                Assert.Contains("button _findItemsList_1: \"Engineering\"", Find(player, "skills", "gin"));
                player.Do("press skills _findItemsList_1");
                player.WaitFor("_currentNodeText: \"Engineering\"");
                player.Do("click skills ResetFind");
                player.Do("click skills UpToParentLevel");
                player.WaitFor("button 1/SlotButton: \"Engineering\"");
            }
        }

        [Fact]
        public void LoadSkill_TakesTheChipFromStorage_AndTheSkillAppears()
        {
            using (var player = Player.Docked())
            {
                var world = player.Server.World;
                OpenSkills(player);
                LoadFromStorage(player, "skills", "Engineering");
                // The skill list is read only after the server has added the skill.
                Until(world, () => world.Skills(Pilot(player)).Any());

                player.Do("press skills Навыки");
                var screen = player.WaitFor("button 1/SlotButton: \"Engineering\"");
                Assert.Contains("text 1/CountBackground: \"0\"", screen);  // level 0 learned, 1 loaded
                Assert.Equal((0, 1), (world.Skills(Pilot(player))[0].Level, world.Skills(Pilot(player))[0].CurrentLoadLevel));
                // Loading consumes the chip from storage.
                Assert.DoesNotContain(world.Storage(Pilot(player)), i => i.ItemName == Chip);
            }
        }

        [Fact]
        public void LearningQueue_TakesTheLoadedLevel_AndGivesItBack()
        {
            using (var player = Player.Docked(setUp: LoadChip))
            {
                var world = player.Server.World;
                QueueEngineering(player);
                // Queueing takes the loaded level into the learning list; removing it through the
                // second action button empties the list again.
                Until(world, () => world.LearningSkills(Pilot(player)).Count == 1);

                player.Do("press skills 1/SlotButton");
                player.WaitFor("\"Убрать навык из очереди изучения\"");
                player.Do("click infopanel ActionForButton2Click");
                Until(world, () => world.LearningSkills(Pilot(player)).Count == 0);
            }
        }

        [Fact]
        public void Learning_ShowsTheTimeLeft_AndThePollRaisesTheLevel()
        {
            using (var player = Player.Docked(setUp: LoadChip))
            {
                var world = player.Server.World;
                QueueEngineering(player);
                player.WaitFor("button 1/SlotButton: \"Engineering\\n\\n1");  // 20 s: 10 s × difficulty 2 × level 1

                // The level takes 20 s to learn; the 40 s wait leaves room for the client's poll
                // to report it before the list is redrawn.
                Until(world, () => world.Skills(Pilot(player))[0].Level == 1, 40);
                player.Do("click skills UpToParentLevel");
                player.Do("press skills Навыки");
                var screen = player.WaitFor("text 1/CountBackground: \"1\"");
                Assert.Contains("button 1/SlotButton: \"Engineering\"", screen);  // no time left
                // A finished level leaves the learning queue.
                Assert.Empty(world.LearningSkills(Pilot(player)));
            }
        }

        [Fact]
        public void Skills_ShortSearchFindsNothing_AndAChipOfTheWrongLevelIsRefused()
        {
            using (var player = Player.Docked(setUp: (world, pilot) =>
            {
                LoadChip(world, pilot);
                // Besides the loaded chip, a second chip of the same level sits in storage.
                World.Put(world.Storage(pilot), Chip, 1);
            }))
            {
                OpenSkills(player);
                // A two-letter query lists neither results nor slots, while the three-letter query
                // in the tree test found the skill.
                var screen = Find(player, "skills", "gi");
                Assert.DoesNotContain("_findItemsList_1", screen);
                Assert.DoesNotContain("SlotButton", screen);

                // The second chip is refused with an alert; the world keeps load level 1 and the
                // chip stays in storage.
                LoadFromStorage(player, "skills", "Engineering");
                player.WaitFor("Навык нельзя загрузить");
                Assert.Equal(1, player.Server.World.Skills(Pilot(player))[0].CurrentLoadLevel);
                Assert.Contains(player.Server.World.Storage(Pilot(player)), i => i.ItemName == Chip);
            }
        }

        [Fact]
        public void Blueprints_FoundByGroup_ShowTheRecipe_AndOpenProductionWithEnoughComponents()
        {
            using (var player = Player.Docked(setUp: (world, pilot) => LoadBlueprintAndComponents(world, pilot)))
            {
                OpenSchemes(player);
                // The search matches the blueprint's group, so the group is pressed first and then
                // the item.
                Assert.Contains("button _findItemsList_1: \"Шахтерские резаки\"", Find(player, "schemes", "резак"));
                player.Do("press schemes _findItemsList_1");
                player.Do("press schemes Mining Laser Mk2");
                // The recipe shows 60 s per item on Line1, with iron first at 10 per item: the
                // figures the production tests compute with.
                var screen = player.WaitFor("_schemeInfoText: \"Время производства предмета: 60\\nТип линии: Line1");
                Assert.Contains("button _sourceItemsUIList_0/SlotButton: \"Iron\"", screen);
                Assert.Contains("text _sourceItemsUIList_0/CountBackground: \"10\"", screen);

                player.Do("click schemes OpenInfo");
                player.WaitFor("_titleNameText: \"Mining Laser Mk2");
                player.Do("click infopanel Close");
                // The storage has components for at least one item, so OpenProduction opens the
                // production tab with the blueprint selected instead of an alert.
                player.Do("click schemes OpenProduction");
                screen = player.WaitFor("_currentSelectedSchemeItemUI/SlotButton: \"Mining Laser Mk2\"");
                Assert.Contains("button 4/SlotButton: \"Линия свободна\"", screen);
            }
        }

        [Fact]
        public void LoadBlueprint_TakesItFromStorage_AndListsItUnderItsGroup()
        {
            using (var player = Player.Docked(setUp: (world, pilot) =>
            {
                LoadChip(world, pilot);
                // The setup queues Engineering, sets its end to now and finishes learning, so the
                // pilot already has the Engineering 1 that the blueprint needs.
                world.ChangeLearning(pilot, "Engineering", true);
                world.LearningSkills(pilot)[0].EndDate = DateTime.Now;
                world.FinishLearning(pilot);
            }))
            {
                var world = player.Server.World;
                OpenSchemes(player);
                LoadFromStorage(player, "schemes", "Mining Laser Mk2");
                Until(world, () => world.ProductionSchemes(Pilot(player)).Any());

                ShowBlueprint(player, "Шахтерские резаки", "Mining Laser Mk2");
                Assert.Equal("Mining Laser Mk2", world.ProductionSchemes(Pilot(player))[0].ProductionSchemeName);
                // Loading takes the blueprint out of storage.
                Assert.DoesNotContain(world.Storage(Pilot(player)), i => i.ItemName == Blueprint);
            }
        }

        [Fact]
        public void Production_StartsOnALine_TakesTheComponents_AndTheLineShowsItsEnd()
        {
            using (var player = Player.Docked(setUp: (world, pilot) => LoadBlueprintAndComponents(world, pilot)))
            {
                var world = player.Server.World;
                OpenSchemes(player);
                ShowBlueprint(player, "Шахтерские резаки", "Mining Laser Mk2");
                player.Do("click schemes OpenProduction");
                player.WaitFor("button 0/SlotButton: \"Линия свободна\"");
                player.Do("press production 0/SlotButton");
                player.WaitFor("text _maxText: \"3\"");  // copper and silicon for four, iron for three
                player.Do("type itemcount _countInputField 2");
                player.Do("click itemcount CountTextUpdate");
                player.Do("click itemcount Send");
                Until(world, () => world.Production(Pilot(player)).Any());

                var production = world.Production(Pilot(player))[0];
                Assert.Equal((2, 0, 120.0), (production.Count, production.LineNumber, (production.FinishDateTime - production.StartDateTime).TotalSeconds));
                Assert.Equal(10, world.Storage(Pilot(player)).Single(i => i.ItemName == "Iron").Count);
                // The tab draws the lines from the client's copy, which the reply renews without a redraw: choose the type again until it came.
                string screen;
                var end = DateTime.Now.AddSeconds(20);
                do
                {
                    player.Do("click production SelectLineType 0");
                    screen = player.WaitFor("== Production");
                } while (!screen.Contains("button 0/SlotButton: \"Линия будет освобождена") && DateTime.Now < end);
                // The loop ends on the expected text or after 20 s; this assert is what fails if
                // the text never came.
                Assert.Contains("button 0/SlotButton: \"Линия будет освобождена", screen);
            }
        }

        [Fact]
        public void Production_WhenItEnds_ThePollPutsTheProductInStorage_AndFreesTheLine()
        {
            using (var player = Player.Docked(setUp: (world, pilot) =>
            {
                LoadBlueprintAndComponents(world, pilot);
                // The task is started from the setup, so the UI only has to show the busy line and
                // then its release.
                world.StartProduction(pilot, new ProductionTask { ResultItemName = "Mining Laser Mk2", Count = 1, ProductionLineNumber = 0 });
                world.Production(pilot)[0].FinishDateTime = DateTime.Now.AddSeconds(20);  // past the loading screen
            }))
            {
                var world = player.Server.World;
                OpenSchemes(player);
                player.Do("press productionandschemes _tabTitleList_0/TitleButton");
                player.Do("click production ResetButtonClick");
                player.Do("click production SelectLineType 0");
                player.WaitFor("button 0/SlotButton: \"Линия будет освобождена");
                // The 40 s wait covers the remaining 20 s plus the client's poll. After that the
                // task is gone and the product is in storage.
                Until(world, () => world.Storage(Pilot(player)).Any(i => i.ItemName == "Mining Laser Mk2"), 40);
                Assert.Empty(world.Production(Pilot(player)));

                player.Do("click production SelectLineType 0");
                var screen = player.WaitFor("button 0/SlotButton: \"Линия свободна\"");
                Assert.DoesNotContain("освобождена", screen);
            }
        }

        [Fact]
        public void Production_RefusedWithoutComponents_WithoutALineOfTheType_AndWithoutABlueprint()
        {
            using (var player = Player.Docked(setUp: (world, pilot) =>
            {
                // 9 iron is one short of the 10 an item needs, so opening production brings the
                // missing-components alert.
                LoadBlueprintAndComponents(world, pilot, iron: 9);
                World.Put(world.Storage(pilot), "Large Cargo Hold#Scheme", 1);
                // A second blueprint is loaded whose line type is Empty, which no station line
                // has.
                world.LoadProductionScheme(pilot, new CommonItem { ItemName = "Large Cargo Hold#Scheme" });
            }))
            {
                OpenSchemes(player);
                ShowBlueprint(player, "Шахтерские резаки", "Mining Laser Mk2");
                player.Do("click schemes OpenProduction");
                player.WaitFor("Не хватает составных компонентов на складе для производства хотя бы одного экземпляра.");
                player.CloseAlert();

                // Two levels up lead back to the groups, so the hold's blueprint can be shown.
                player.Do("click schemes UpToParentLevel");
                player.Do("click schemes UpToParentLevel");
                ShowBlueprint(player, "Трюмы", "Large Cargo Hold");
                player.Do("click schemes OpenProduction");
                player.WaitFor("необходимым типом производственной линии: Empty");
                player.CloseAlert();

                // No blueprint is chosen on the production tab, so pressing a free line alerts and
                // no task is created.
                player.Do("press productionandschemes _tabTitleList_0/TitleButton");
                player.Do("click production ResetButtonClick");
                player.Do("click production SelectLineType 0");
                player.WaitFor("button 0/SlotButton: \"Линия свободна\"");
                player.Do("press production 0/SlotButton");
                player.WaitFor("Для начала производства нужно выбрать чертеж.");
                Assert.Empty(player.Server.World.Production(Pilot(player)));
            }
        }
    }
}
