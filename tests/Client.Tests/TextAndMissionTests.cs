/*
 * Tests TextHelper's Russian display texts and MissionHelper's delivery checks against data loaded
 * by GameData.Load. The text tests cover dock names, durations, elapsed time, market orders and
 * mission descriptions, plus the fallbacks for unknown docks, stations, locations and mission
 * types. The mission tests fill dialog templates from a mission and check, or carry out, handing
 * in a delivery against a character's station storage. The constructor loads the game data and
 * Dispose clears the player, because GameData is static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Text formatting (TextHelper) and mission helpers (jobs.md §6 L9, L10).</summary>
    public class TextAndMissionTests : IDisposable
    {
        public TextAndMissionTests() => GameData.Load();

        public void Dispose() => GameData.ClearPlayer();

        /// <summary>
        /// Builds a delivery of Iron from system 1, instance 2 to Borealis Hub in system 2,
        /// instance 2. Only the count varies between tests.
        /// </summary>
        static MissionInfo Delivery(int count) => new MissionInfo
        {
            MissionType = MissionType.DeliveryMission, Item = "Iron", Count = count,
            SystemIdFrom = 1, InstanceIdFrom = 2, SystemIdTo = 2, InstanceIdTo = 2, StationTo = "Borealis Hub",
            LastValidTimeOfStart = new DateTime(2030, 1, 1)
        };

        [Fact]
        public void Text_FormatsDocksTimesOrdersAndMissions()
        {
            // Docks go ten to a letter: 13 falls in 11–20, so B, and 13−10 gives 3. 50 is the last
            // of 41–50, so E-10.
            Assert.Equal("Док B-3", TextHelper.GetDockPlatformName(13));
            Assert.Equal("Док E-10", TextHelper.GetDockPlatformName(50));
            // With zero days, hours and minutes only the seconds appear, as in "42с".
            Assert.Equal("1д 2ч 3м 4с", TextHelper.GetLearningTimeFormat(new TimeSpan(1, 2, 3, 4)));
            Assert.Equal("42с", TextHelper.GetLearningTimeFormat(TimeSpan.FromSeconds(42)));
            // 125 minutes ago shows as whole hours: 2, with the 5 leftover minutes dropped.
            Assert.Equal("2 ч", TextHelper.GetTimeAgo(DataSource.Source.GetCurrentServerTime().AddMinutes(-125)));

            // A market lot in the next system, seen from Aurora.
            GameData.SetPlayer(new Character { Name = "Kira", SystemID = 1, InstanceID = 2 }, null);
            // The negative price is shown as 150. The seller "bot" is shown as a trade agent. The
            // jump distance from Aurora to system 2 comes from the loaded data.
            var lot = new Market { ItemName = "Iron", Price = -150, SystemID = 2, InstanceID = 2, CharacterName = "bot" };
            Assert.Equal("Iron Цена: 150\nРасстояние прыжка: 632\nСтанция: Borealis Hub (Borealis I)\nПродавец: Торговый агент",
                TextHelper.GetOrderText(lot, true, false));

            // StartsWith stops before the deadline at the end of the text.
            Assert.StartsWith("Описание миссии:\nнужно забрать Iron в количестве 5 со склада на станции Aurora Prime (Aurora I) " +
                              "и доставить на станцию Borealis Hub (Borealis I) до ", TextHelper.GetMissionInfoText(Delivery(5)));
        }

        [Fact]
        public void Text_FallsBackForUnknownDocksStationsLocationsAndMissions()
        {
            // Numbers outside 1–50 fall back to "Z".
            Assert.Equal("Док Z", TextHelper.GetDockPlatformName(0));
            Assert.Equal("Док Z", TextHelper.GetDockPlatformName(51));
            // An unknown station gives an empty string rather than TEXT_NOT_FOUND.
            Assert.Equal(string.Empty, TextHelper.GetStationNameByUserLocation(4, 2));     // Draco has no station
            Assert.Equal("Aurora", TextHelper.GetLocationNameBySystemIdAndInstanceId(1, 9)); // no such location: the system
            // An unhandled mission type yields TEXT_NOT_FOUND for both the title and the
            // description.
            Assert.Equal(TextHelper.TEXT_NOT_FOUND, TextHelper.GetMissionTitleByType(MissionType.OtherMission));
            Assert.Equal(TextHelper.TEXT_NOT_FOUND, TextHelper.GetMissionInfoText(new MissionInfo { MissionType = MissionType.OtherMission }));
        }

        [Fact]
        public void Mission_TagTextsFillTheDialogTemplates()
        {
            // As DialogUIViewLogic shows the reason a mission cannot be handed in.
            string Tag(TextCode code) => MissionHelper.GetMissionTagText(code, TextHelper.GetDialogTextById(code), Delivery(5));

            Assert.Equal("Задание нужно сдать на станции Borealis Hub.", Tag(TextCode.TAG_MISSION_STATION_FAIL));
            Assert.Equal("Для завершения задания на складе этой станции должно быть 5 шт. предмета «Iron».", Tag(TextCode.TAG_MISSION_ITEM_COUNT_FAIL));
            // A code with no mission placeholders returns its template unchanged.
            Assert.Equal(TextHelper.GetDialogTextById(TextCode.SorryDontNow), Tag(TextCode.SorryDontNow));
        }

        [Fact]
        public void Mission_FinishNeedsTheStationAndEnoughItems_AndTakesExactlyThem()
        {
            // Single throws unless exactly one loaded station has the name.
            var borealisHub = MainDataModel.Stations.Single(s => s.StationName == "Borealis Hub");
            var auroraPrime = MainDataModel.Stations.Single(s => s.StationName == "Aurora Prime");
            // Kira holds 3 + 4 = 7 Iron at Borealis Hub over two rows. The 50 at Aurora Prime and
            // Zed's 50 must not count. The total of all rows is 107.
            var db = new NetEntities
            {
                Storage = new List<Storage>
                {
                    new Storage { CharacterName = "Kira", StationName = "Borealis Hub", ItemName = "Iron", Count = 3 },
                    new Storage { CharacterName = "Kira", StationName = "Borealis Hub", ItemName = "Iron", Count = 4 },
                    new Storage { CharacterName = "Kira", StationName = "Aurora Prime", ItemName = "Iron", Count = 50 },
                    new Storage { CharacterName = "Zed", StationName = "Borealis Hub", ItemName = "Iron", Count = 50 }
                }
            };

            // The wrong station is reported even with 50 Iron there. Asking for 8 exceeds the 7
            // held, so the count check fails. A passenger mission gets SorryDontNow.
            Assert.Equal(TextCode.TAG_MISSION_STATION_FAIL, MissionHelper.IsReadyForFinishOnlyCheckOrFinish(Delivery(5), auroraPrime, db, true, "Kira"));
            Assert.Equal(TextCode.TAG_MISSION_ITEM_COUNT_FAIL, MissionHelper.IsReadyForFinishOnlyCheckOrFinish(Delivery(8), borealisHub, db, true, "Kira"));
            Assert.Equal(TextCode.SorryDontNow, MissionHelper.IsReadyForFinishOnlyCheckOrFinish(new MissionInfo { MissionType = MissionType.Passenger }, borealisHub, db, true, "Kira"));

            // With the fourth argument true the call only checks, so every count stays as it was.
            Assert.Equal(TextCode.Empty, MissionHelper.IsReadyForFinishOnlyCheckOrFinish(Delivery(5), borealisHub, db, true, "Kira"));
            Assert.Equal(107, db.Storage.Sum(s => s.Count)); // a check takes nothing

            // With false the 5 Iron are taken from Kira's two Borealis rows (7 − 5 = 2). Only one
            // row is left, so an emptied row is removed. Other rows are untouched: 107 − 5 = 102.
            Assert.Equal(TextCode.Empty, MissionHelper.IsReadyForFinishOnlyCheckOrFinish(Delivery(5), borealisHub, db, false, "Kira"));
            Assert.Equal(new[] { 2 }, db.Storage.Where(s => s.CharacterName == "Kira" && s.StationName == "Borealis Hub").Select(s => s.Count));
            Assert.Equal(102, db.Storage.Sum(s => s.Count));
        }
    }
}
