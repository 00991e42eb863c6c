using System.IO;
using System.Linq;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Runs the launcher itself rather than GameData.Load, so the real startup path fills the
    /// statics.
    /// </summary>
    public class DataLoadingTests
    {
        [Fact]
        public void StartupLoading_FeedsTextsItemsMapStationsAndTheMarketSkillAndSchemeTrees()
        {
            // MainObjectScript.Start loads the data, in the launcher's scene (no server: nothing else happens).
            string data = Directory.CreateTempSubdirectory("data").FullName;
            // Points the client at an address where the test runs no server, so only data loading
            // happens.
            File.WriteAllText(Path.Combine(data, "UserSettingsData.json"), "{\"IP\":\"127.0.0.1:1\"}");
            // Disposed at once: the assertions below expect the loading to be done when Start
            // returns.
            using (Launcher.Game.Start(data)) { }

            // The trees of the market, skills and schemes (whose nodes are what a scheme makes) hold the loaded items.
            Assert.Contains(MainController.MarketHierarchy, n => n.Group == "#MarketShipNode" && n.NodeItems.Any(i => i.Name == "Prospector"));
            // Some skill nodes have no item list, hence the null check.
            Assert.Contains(MainController.SkillsHierarchy, n => n.NodeItems != null && n.NodeItems.Any(i => i.Name == "Mining#Skills#1"));
            Assert.Contains(MainController.SchemesHierarchy, n => n.Group == "MinerLaser" && n.NodeItems.Any(i => i.Name == "Mining Laser Mk2"));

            // Texts: by code, as the dialog and UI views ask for them.
            Assert.Equal("Доставка груза", TextHelper.GetDialogTextById(TextCode.DeliveryMission));
            Assert.Equal("Оглавление", TextHelper.GetUITextById(UITextCode.TableOfContent));

            // Ships and equipment: a RookieShip's max armour is its base armour plus the fitted plate.
            Assert.Equal(200, StaticValues.GetMaxArmor("RookieShip", GameData.Fit("Basic Armor Plate", "Basic Drive")));

            // Skills, schemes, other items, split by group.
            Assert.Equal("Piloting", GameData.Item("Piloting#Skills#2").ItemSkill.PrimarySkill);
            Assert.Equal(ProductionLineType.Line2, GameData.Item("RookieShip#Scheme").ItemProductionScheme.LineType);
            Assert.Contains(StaticValues.BaseSourceStatic, i => i.Name == "Ferrite Ore");
            Assert.Contains(StaticValues.MaterialStatic, i => i.Name == "Iron");
            // Ferrite Ore is a base resource, so the split by group keeps it out of the materials.
            Assert.DoesNotContain(StaticValues.MaterialStatic, i => i.Name == "Ferrite Ore");

            // Map: constellation lines, systems, their locations; stations in their systems.
            Assert.Contains(MainObjectScript.SystemsRefLines, l => l.SystemA == 2 && l.SystemB == 1);
            var borealis = MainDataModel.StarSystems.Single(s => s.Name == "Borealis");
            // These coordinates are the ones the jump-fuel figure in the geometry tests depends
            // on.
            Assert.Equal((6d, 2d), (borealis.X, borealis.Y));
            Assert.Equal("Aurora I", TextHelper.GetLocationNameBySystemIdAndInstanceId(1, 2));
            Assert.Equal("Borealis Hub", TextHelper.GetStationNameByUserLocation(borealis.SystemsID, 2));
        }
    }
}
