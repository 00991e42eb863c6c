/*
 * Tests that local storage survives a reload: user settings and a character's saved route are
 * written under a temporary data folder and read back, and the error log is saved, loaded and
 * rebuilt. The constructor points EngineHost.PersistentDataPath at a fresh folder. Dispose
 * restores the earlier path, settings and route, clears the player and deletes the folder, because
 * all of this state is static and shared between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SqlAdapter;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>Local files under the persistent data folder: user settings with routes, the error log (jobs.md §6 L12).</summary>
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder, so runs never read each other's files.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so these capture the static state
        /// before the constructor redirects the path. Dispose writes them back.
        /// </summary>
        readonly string _previousFolder = EngineHost.PersistentDataPath;
        readonly UserSettings _previousSettings = MainController.UserSettings;
        readonly List<int> _previousRoute = MainController.Route;

        public StorageTests()
        {
            Directory.CreateDirectory(_folder);
            EngineHost.PersistentDataPath = _folder;
        }

        public void Dispose()
        {
            EngineHost.PersistentDataPath = _previousFolder;
            MainController.UserSettings = _previousSettings;
            MainController.Route = _previousRoute;
            GameData.ClearPlayer();
            // The delete is recursive, so it also removes every file the test wrote into the
            // folder.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void UserSettings_AndTheCharactersRoute_SurviveARestart()
        {
            MainController.UserSettings = new UserSettings { IP = "127.0.0.1:10123", Login = "pilot", PrevVersion = "v. 0.2.15" };
            // The route is stored under the character's name, as the lookups by "Kira" and "Zed"
            // below show.
            GameData.SetPlayer(new Character { Name = "Kira", SystemID = 1 }, null);
            MainController.Route = new List<int> { 1, 2, 3 };
            PathFinderHelper.SaveRoute(); // as MainObjectScript.Update does when NeedSaveRoute is set

            // A new FileService reads the settings file back from disk, as after a restart.
            MainController.UserSettings = new FileService().LoadUserSettingsData();

            Assert.Equal(("127.0.0.1:10123", "pilot", "v. 0.2.15"),
                (MainController.UserSettings.IP, MainController.UserSettings.Login, MainController.UserSettings.PrevVersion));
            Assert.Equal(new[] { 1, 2, 3 }, PathFinderHelper.LoadPathFromSettings("Kira"));
            // A name with no saved route yields an empty sequence, not null.
            Assert.Empty(PathFinderHelper.LoadPathFromSettings("Zed"));
        }

        [Fact]
        public void ErrorLog_IsSavedAndLoaded()
        {
            // The file name is passed in here, while the parameterless FileService above reads and
            // writes the user settings.
            var log = new FileService("ErrorLog.xml");
            log.SaveErrorLog(new List<string> { "first error", "second <error> & more" });

            // Angle brackets and the ampersand come back unchanged, so the text is escaped on save
            // and unescaped on load.
            Assert.Equal(new[] { "first error", "second <error> & more" }, log.LoadErrorLog());
        }

        [Fact]
        public void ErrorLog_MissingOrWithADoctype_IsStartedAfresh()
        {
            var log = new FileService("ErrorLog.xml");
            string file = Path.Combine(_folder, "ErrorLog.xml");

            LoggerHelper.InitErrorList(); // no log yet: an empty one is written
            Assert.Empty(log.LoadErrorLog());

            // A log containing a DOCTYPE makes LoadErrorLog throw. Calling InitErrorList again
            // leaves a log that loads as empty.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><!DOCTYPE a [<!ENTITY x \"boom\">]><ArrayOfString><string>&x;</string></ArrayOfString>");
            Assert.ThrowsAny<Exception>(() => log.LoadErrorLog());
            LoggerHelper.InitErrorList();
            Assert.Empty(log.LoadErrorLog());
        }
    }
}
