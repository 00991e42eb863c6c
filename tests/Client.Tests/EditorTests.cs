/*
 * Drives the client in edit mode with no server, through a Player that takes text commands (tap,
 * click, type, press) and shows its screen as text for WaitFor and the asserts. Each test starts
 * its own editor, works the map editor or the ship editor through the UI, and then reads the files
 * the editor writes into the player's data folder. AddSystem fixes the order the add dialog needs:
 * tap a free point, confirm, fill in name and type, add the locations, then commit. The asserts
 * depend on the export file names, which carry a number (newSystemsCode5, 6, 7) or the bot's name.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Client.Tests
{
    /// <summary>The editor (launcher --edit): star-map editor, export of the systems as code, bot-ship editor. No server.</summary>
    public class EditorTests
    {
        /// <summary>
        /// Each call builds a fresh Player with no server and starts it in edit mode; every caller
        /// disposes it through using.
        /// </summary>
        static Player Editor() => new Player(withServer: false).Start(editMode: true);

        // A tap on a free point of the map, Yes, then the new system's name, type and locations, added.
        static void AddSystem(Player player, string name, params string[] locationTypes)
        {
            // The point must be free of systems: a tap on an existing system gives the "Открыть
            // для редактирования систему" prompt instead, as the map test shows.
            player.Do("tap 300 300");
            player.WaitFor("Добавить новую систему");
            player.Do("click alert YesResultAlert");
            player.Do("type editor _systemNameTextField " + name);
            player.Do("type editor _systemTypeDropdown G2");
            foreach (var type in locationTypes)
            {
                player.Do("type editor _instanceTypeDropdown " + type);
                player.Do("click editor AddLocation");
            }
            // The count shown is one more than the locations added, e.g. "planet1" and "combat"
            // give "Кол-во инстансов: 3"; waiting for it makes sure each AddLocation took effect
            // before the commit.
            player.WaitFor("Кол-во инстансов: " + (locationTypes.Length + 1));
            // true is passed when a system is added, while the edit path in the map test passes
            // false.
            player.Do("click editor AddOrUpdateSystem true");
        }

        /// <summary>
        /// File.ReadAllText throws when the editor wrote no such file, which fails the test.
        /// </summary>
        static string Written(Player player, string file) => File.ReadAllText(Path.Combine(player.DataFolder, file));

        [Fact]
        public void EditMode_OpensTheEditorInsteadOfTheLoginScreen()
        {
            using (var player = Editor())
            {
                // The editor view is awaited first, so the LoginUI check runs on a screen that has
                // finished loading.
                player.WaitFor("== EditorView / EditorUI (EditorUI)");
                Assert.DoesNotContain("LoginUI", player.Screen);
            }
        }

        [Fact]
        public void MapEditor_AddsANewSystemWithItsLocations_RenamesAndDeletesIt()
        {
            using (var player = Editor())
            {
                player.Do("click editor SetNewState MapEditor");
                // Waiting for the shipped system at 960 540 makes sure the map is drawn before the
                // first tap.
                player.WaitFor("System1 [MapSystem] at 960 540 \"Aurora\"");
                AddSystem(player, "Vega", "planet1", "combat");
                player.WaitFor("NewSystem [MapSystem] at 300 300 \"Vega\"");

                // The same point now holds Vega, so the tap opens it for editing.
                player.Do("tap 300 300");
                player.WaitFor("Открыть для редактирования систему");
                player.Do("click alert YesResultAlert");
                player.WaitFor("_systemNameTextField: \"Vega\"");
                player.Do("type editor _systemNameTextField Vega Prime");
                // false updates the opened system; MapEditor is entered again so the map shows the
                // new label.
                player.Do("click editor AddOrUpdateSystem false");
                player.Do("click editor SetNewState MapEditor");
                player.WaitFor("NewSystem [MapSystem] at 300 300 \"Vega Prime\"");
                // Lyra, added at a second point, stays through the delete and is later found in
                // newSystemsCode6.cs.
                player.Do("tap 600 600");
                player.WaitFor("Добавить новую систему");
                player.Do("click alert YesResultAlert");
                player.Do("type editor _systemNameTextField Lyra");
                player.Do("click editor AddOrUpdateSystem true");
                player.WaitFor("NewSystem [MapSystem] at 600 600 \"Lyra\"");

                player.Do("tap 300 300");
                player.WaitFor("Открыть для редактирования систему");
                player.Do("click alert YesResultAlert");
                player.Do("click editor DeleteSystem");
                player.Do("click editor SetNewState MapEditor");
                player.Do("tap 300 300");
                // After DeleteSystem the point is free again, and the screen that WaitFor returns
                // no longer names Vega Prime.
                Assert.DoesNotContain("Vega Prime", player.WaitFor("Добавить новую систему"));

                // A system added after the delete takes the next free ID: each is written to its own file.
                player.Do("click alert YesResultAlert");
                player.Do("type editor _systemNameTextField Orion");
                player.Do("click editor AddOrUpdateSystem true");
                player.Do("click editor NewSaveToFile");
                player.WaitFor("NewSystem [MapSystem] at 300 300 \"Orion\"");
                // Orion gets 7, after Lyra's 6, rather than the 5 that the first new system is
                // given in the export test.
                Assert.Contains("Name = \"Lyra\"", Written(player, "newSystemsCode6.cs"));
                Assert.Contains("Name = \"Orion\"", Written(player, "newSystemsCode7.cs"));
            }
        }

        [Fact]
        public void Export_WritesTheNewAndTheShippedSystemsAsCode_IntoTheDataFolder()
        {
            using (var player = Editor())
            {
                player.Do("click editor SetNewState MapEditor");
                AddSystem(player, "Vega", "planet1");
                // Three exports: the new systems one per file, the shipped systems into
                // OldSystemsCode.cs and all systems into AllSystemsCode.cs.
                player.Do("click editor NewSaveToFile");
                player.Do("click editor OldSaveToFile");
                player.Do("click editor AllSystemToOneFile");
                player.WaitFor("NewSystem [MapSystem] at 300 300 \"Vega\"");

                string vega = Written(player, "newSystemsCode5.cs");
                Assert.Contains("Name = \"Vega\"", vega);
                Assert.Contains("InstanceName = \"Vega-1\"", vega);
                Assert.Contains("InstanceName = \"Aurora I\"", Written(player, "OldSystemsCode.cs"));
                // The trailing comma keeps the check from matching an ID such as 50 or 55.
                Assert.Contains("SystemsID = 5,", Written(player, "AllSystemsCode.cs"));
            }
        }

        [Fact]
        public void ShipEditor_SavesTheHullAndTheFittedEquipment_AsShipBotCode()
        {
            using (var player = Editor())
            {
                // Slot type 1, slot 1, then EquipOrUnequipFromSlot opens the item list; the wait
                // on the Basic Drive button makes sure the list is filled before it is pressed.
                player.Do("click editor SetNewState ShipEditor");
                player.Do("click editorequipment SelectSlotTypeByIndex 1");
                player.Do("click editorequipment SelectEquipmentSlotByNumber 1");
                player.Do("click editorequipment EquipOrUnequipFromSlot");
                player.WaitFor("SlotButton: \"Basic Drive\"");
                // press selects the item in the list and Send fits it.
                player.Do("press selectitem Basic Drive");
                player.Do("click selectitem Send");
                player.Do("click editorequipment SelectSlotTypeByIndex 5");
                player.Do("click editorequipment SelectEquipmentSlotByNumber 2");
                player.Do("click editorequipment EquipOrUnequipFromSlot");
                player.Do("press selectitem Light Laser");
                player.Do("click selectitem Send");
                // Selecting slot 2 again lists its fitted item as _listItemPrefab_1, which
                // confirms the laser is in place before the save.
                player.Do("click editorequipment SelectEquipmentSlotByNumber 2");
                player.WaitFor("_listItemPrefab_1/_slotText: \"Light Laser\"");
                player.Do("type editor _botShipNameInputField Raider");
                player.Do("click editor SaveShipEquipment");
                player.WaitFor("_botShipNameInputField: \"Raider\"");

                // The file name is built from the bot name: Raider gives ShipBot_Raider.cs.
                string bot = Written(player, "ShipBot_Raider.cs");
                Assert.Contains("Type = \"RookieShip\"", bot);
                Assert.Contains("ItemName = \"Light Laser\"", bot);
                // Fitted once: one entry in the equipment, none in the empty cargo.
                Assert.Single(Regex.Matches(bot, "ItemName = \"Basic Drive\"\\s+}"));
                // The cargo list must hold nothing but whitespace between its braces.
                Assert.Matches("Cargo = new List<Cargo>\\s+{\\s+}", bot);

                player.Do("click editorequipment SelectEquipmentSlotByNumber 0"); // another hull: the design takes its type
                player.Do("click editorequipment EquipOrUnequipFromSlot");
                player.Do("press selectitem Prospector");
                player.Do("click selectitem Send");
                player.Do("type editor _botShipNameInputField Miner");
                player.Do("click editor SaveShipEquipment");
                player.WaitFor("_botShipNameInputField: \"Miner\"");
                // Prospector, fitted in slot 0, replaces RookieShip as the written Type.
                Assert.Contains("Type = \"Prospector\"", Written(player, "ShipBot_Miner.cs"));
            }
        }

        [Fact]
        public void ShipEditor_WithoutABotName_WritesNoFile()
        {
            using (var player = Editor())
            {
                player.Do("click editor SetNewState ShipEditor");
                player.Do("click editor SaveShipEquipment");
                // The empty name field is awaited so the save has run before the folder is
                // searched for any ShipBot_ file.
                player.WaitFor("_botShipNameInputField: \"\"");
                Assert.Empty(Directory.GetFiles(player.DataFolder, "ShipBot_*"));
            }
        }
    }
}
