using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SqlAdapter;
using UnityEngine;
using Xunit;

// The client keeps its state in statics: tests run one at a time and put back what they change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
    /// <summary>The shipped data, loaded once as MainObjectScript.Start loads it, and the player as the program sets it.</summary>
    internal static class GameData
    {
        /// <summary>
        /// The lock and flag make Load run at most once, however many test constructors call it.
        /// </summary>
        static readonly object Gate = new object();
        static bool _loaded;

        internal static void Load()
        {
            lock (Gate)
            {
                if (_loaded) return;
                // The statics are filled in the order startup fills them.
                var fileService = new FileService();

                // Localisation.
                MainObjectScript.KeyCodeDialog = fileService.LoadTextDictionary("Dialogs");
                MainObjectScript.KeyCodeUIText = fileService.LoadTextDictionary("UITexts");

                // Items.
                StaticValues.ShipStatic = fileService.LoadItemsData("ShipsData");
                StaticValues.SkillStatic = fileService.LoadItemsData("SkillsData");
                StaticValues.EquipmentStatic = fileService.LoadItemsData("EquipmentsData");
                StaticValues.OtherItemsStatic = fileService.LoadItemsData("OtherItems");
                StaticValues.SchemesStatic = fileService.LoadItemsData("SchemesData");
                // These two are derived from OtherItemsStatic, so they must come after it is
                // loaded.
                StaticValues.BaseSourceStatic = StaticValues.GetOtherItemsByGroup(ItemGroupEnum.BaseResource);
                StaticValues.MaterialStatic = StaticValues.GetOtherItemsByGroup(ItemGroupEnum.Material);

                // Map and stations.
                MainObjectScript.SystemsRefLines = fileService.LoadSystemRefLinesData();
                MainDataModel.StarSystems = new FileService().LoadSystemsData();
                MainDataModel.Stations = new FileService().LoadStationsData();

                // The locations of each system, as MapTab loads them when the solar map opens.
                foreach (var system in MainDataModel.StarSystems)
                    system.Instance = fileService.LoadInstanceData(system.SystemsID);

                // Set only once everything is loaded. An exception leaves it false, and the next
                // call tries again.
                _loaded = true;
            }
        }

        internal static Item Item(string name) => StaticValues.GetItemFromStaticData(name);

        /// <summary>A ship as the server sends it: equipment by item name, resolved by the client from its static data.</summary>
        internal static Ship Ship(string type, params string[] equipment) => new Ship
        {
            Name = "Test " + type,
            Type = type,
            UserShipEquipment = equipment.Select((name, i) => new ShipEquipment { SlotId = i + 1, ItemName = name }).ToList()
        };

        /// <summary>
        /// Only the equipment list is kept. The hull is always a RookieShip.
        /// </summary>
        internal static List<ShipEquipment> Fit(params string[] equipment) => Ship("RookieShip", equipment).UserShipEquipment;

        /// <summary>
        /// Holds the view this class made, so ClearPlayer destroys only that one and never a view
        /// set elsewhere.
        /// </summary>
        static BaseUIViewLogic _characterView;

        /// <summary>The character and ship the program holds after ←CharSelection.</summary>
        internal static void SetPlayer(Character character, Ship ship)
        {
            // The character setter marks the character view (ViewGlobalController.Start fills it in the program).
            if (ViewGlobalController.CharacterTabView == null)
                ViewGlobalController.CharacterTabView = _characterView = new GameObject("CharacterTab").AddComponent<BaseUIViewLogic>();
            MainDataModel.CurrentCharacter = character;
            // A null ship leaves PlayerShip null. Otherwise the ship is built with the character
            // just set.
            MainDataModel.PlayerShip = ship == null ? null : new ShipBasic(ship, character);
        }

        /// <summary>Back to no character, as before login (the setter does not take null).</summary>
        internal static void ClearPlayer()
        {
            // Written through reflection because the setter refuses null. The field name must
            // match the private field.
            typeof(MainDataModel).GetField("_currentCharacter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            MainDataModel.PlayerShip = null;
            // Put back to false so no pending location update carries over to the next test.
            MainPlayerController.NeedUpdateLocation = false;
            if (_characterView != null && ViewGlobalController.CharacterTabView == _characterView)
            {
                Object.Destroy(_characterView.gameObject);
                ViewGlobalController.CharacterTabView = null;
            }
            _characterView = null;
        }
    }
}
