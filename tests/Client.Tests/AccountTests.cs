/*
 * Drives the client through registration, login, password recovery, character creation, character
 * choice and quitting. Player types into and clicks named fields and waits for text on the screen,
 * then each test checks the server's world or the saved UserSettingsData.json in the player's data
 * folder. Player.WithAccount seeds an account, and with a name also a character, before Start. A
 * test that adds more to the world calls Start only after seeding it, so the client sees that data
 * from its first screen.
 */
using System.IO;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Account and character: register, log in, recover a password, create and choose a character, enter the game.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Taken from Player, so an account created here or seeded by WithAccount matches what the
        /// argument-less LogIn sends.
        /// </summary>
        const string Email = Player.Email, Password = Player.Password;

        /// <summary>
        /// Fills the three registration fields and submits; the caller waits for whichever alert
        /// the form or server answers with.
        /// </summary>
        static void Register(Player player, string login, string password, string repeated)
        {
            player.Do("type registration LoginInputField " + login);
            player.Do("type registration PassInputField " + password);
            player.Do("type registration Pass2InputField " + repeated);
            player.Do("click registration Registration");
        }

        [Fact]
        public void Register_StoresTheLogin_ThenLogsInAndOpensTheCharacterWizard()
        {
            using (var player = new Player().Start())
            {
                player.WaitFor("LoginUI");
                player.Do("click login Registration");
                Register(player, Email, Password, Password);

                player.WaitFor("Регистрация прошла успешно.");
                player.CloseAlert();

                player.WaitFor("CreateCharacterUI (CreateCharacterUIViewLogic)");
                // The server keeps the credentials, and the client saves the login so a later
                // start can fill it in.
                Assert.True(player.Server.World.IsValid(new Login { Name = Email, Pass = Password }));
                Assert.Contains("\"Login\":\"" + Email + "\"", File.ReadAllText(Path.Combine(player.DataFolder, "UserSettingsData.json")));
            }
        }

        [Fact]
        public void Register_FormChecksSendNothing_AndATakenLoginIsRefused()
        {
            using (var player = Player.WithAccount().Start())
            {
                player.WaitFor("LoginUI");
                player.Do("click login Registration");
                // One form check per row: empty login, a login that is not an address, differing
                // passwords, a five-character password under the six minimum, and finally the
                // already seeded login, which only the server can refuse.
                foreach (var (login, password, repeated, alert) in new[]
                {
                    ("", Password, Password, "Все поля должны быть заполнены."),
                    ("kira", Password, Password, "В качестве логина нужно использовать почту."),
                    ("new@example.org", Password, "secret2", "Введенные пароли должны совпадать."),
                    ("new@example.org", "12345", "12345", "Минимальная длина пароля 6 символов."),
                    (Email, Password, Password, "Данный логин уже используется.")
                })
                {
                    Register(player, login, password, repeated);
                    player.WaitFor(alert);
                    player.CloseAlert();
                }
                // None of the rows with the new address created an account, so the form checks
                // stopped them before sending.
                Assert.False(player.Server.World.HasAccount("new@example.org"));
            }
        }

        [Fact]
        public void LogIn_WrongPasswordAlerts_RightOneListsTheCharacters_AndTheLoginIsKeptForTheNextStart()
        {
            using (var player = Player.WithAccount("Kira Nova").Start())
            {
                player.LogIn("wrong-password");
                player.WaitFor("Проверьте корректность пары логин-пароль.");
                player.CloseAlert();

                player.LogIn();
                // The \\n is a backslash and an n, not a line break, so it matches the screen text
                // as written.
                player.WaitFor("Kira Nova\\nНа станции Aurora Prime");

                // The same Player restarts with the same data folder, so the login saved by the
                // previous run is still there.
                player.Stop();
                player.Start();
                player.WaitFor("Kira Nova\\nНа станции Aurora Prime"); // the saved login is filled in and logs in
            }
        }

        [Fact]
        public void ForgotPassword_ShowsTheServersMessage()
        {
            using (var player = Player.WithAccount().Start())
            {
                player.WaitFor("LoginUI");
                player.Do("click login ForgotPasswordOpen");
                player.WaitFor("Восстановление пароля");
                player.Do("type alert _textInputField " + Email);
                player.Do("click alert YesResultAlert");

                player.WaitFor("Ссылка для восстановления пароля отправлена на " + Email + ".");
            }
        }

        [Fact]
        public void CreateCharacter_WizardChecksTheName_ServerStoresIt_AndATakenNameIsRefused()
        {
            // Not started yet: the other account and its character must exist before the client
            // asks for the name.
            using (var player = Player.WithAccount())
            {
                player.Server.World.Register(new Login { Name = "other@example.org", Pass = Password });
                player.Server.World.CreateCharacter("other@example.org", new CreateCharacter { CharacterName = "Taken Name" });
                player.Start();
                player.LogIn();
                player.WaitFor("CreateCharacterUI (CreateCharacterUIViewLogic)");

                // An empty name and then a two-letter name each raise the wizard's own alert
                // before anything is sent.
                player.Do("click createcharacter NextStoryStep");
                player.WaitFor("Введите имя персонажа.");
                player.CloseAlert();
                player.Do("type createcharacter _nameInputFieldStory Ki");
                player.Do("click createcharacter NextStoryStep");
                player.WaitFor("Имя персонажа должно быть длиннее 3ех символов.");
                player.CloseAlert();

                player.Do("type createcharacter _nameInputFieldStory Taken Name");
                player.Do("click createcharacter CreateCharacter");
                player.WaitFor("Скорее всего имя персонажа занято.");
                player.CloseAlert();

                // After a random name, the clicks walk the wizard's remaining pages; the word
                // after a button name is passed with that click.
                player.Do("click createcharacter GetRandomName");
                foreach (var step in new[] { "NextStoryStep", "NextClass true", "NextStoryStep", "NextStoryStep", "NextAvatar true", "NextStoryStep", "NextStoryStep" })
                    player.Do("click createcharacter " + step);
                player.Do("type createcharacter _nameInputField Kira Nova"); // the name changed on the result panel
                player.Do("click createcharacter CreateCharacter");

                player.WaitFor("SelectCharacterUI (SelectCharacterUIViewLogic)");
                // Exactly one character exists for the account, holding the name typed on the
                // result panel rather than the random one.
                var created = Assert.Single(player.Server.World.CharactersOf(Email));
                Assert.Equal("Kira Nova", created.Name);
                Assert.Equal("RookieShip", created.CurrentShip.Type);
                Assert.Equal(1, created.StartClass);
                player.WaitFor(created.Name + "\\nНа станции Aurora Prime");
            }
        }

        [Fact]
        public void SelectCharacter_EntersTheGameDockedWithTheReleaseNotesAndTheCharacterSheet()
        {
            using (var player = Player.WithAccount("Kira Nova").Start())
            {
                player.LogIn();
                // The release notes open on the first entry and must be closed before the
                // character list can be used.
                player.WaitFor("Новое в версии 0.2.15");
                player.Do("click aboutversion Close");
                player.Do("click selectcharacter SelectCharacter 0");

                player.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
                // The screen text still holds the loading screen that was passed on the way into
                // the game.
                Assert.Contains("LoadingUI (LoadingUI)", player.Screen);
                player.Do("click fastpanel OpenUIByName CharacterTabController");
                string sheet = player.WaitFor("Пилот: Kira Nova");
                Assert.Contains("Корпорация: Republic", sheet);
                Assert.Contains("Кредитов на счете: 5000", sheet);
                // Closing or seeing the notes saved the version, so they are not shown again next
                // time.
                Assert.Contains("\"PrevVersion\":\"v. 0.2.15\"", File.ReadAllText(Path.Combine(player.DataFolder, "UserSettingsData.json")));
            }
        }

        [Fact]
        public void Quit_FromTheLoginCreateCharacterAndSelectCharacterScreens()
        {
            using (var player = Player.WithAccount())
            {
                player.Start().WaitFor("LoginUI");
                player.Do("click login Quit");
                Assert.True(player.Quits());

                player.Start();
                player.LogIn();
                player.WaitFor("CreateCharacterUI (CreateCharacterUIViewLogic)"); // no character yet: the wizard's back button quits
                player.Do("click createcharacter Back");
                Assert.True(player.Quits());

                // Added while the client is stopped, so the next start finds a character and goes
                // to the list instead of the wizard.
                player.Server.World.CreateCharacter(Email, new CreateCharacter { CharacterName = "Kira Nova" });
                player.Start();
                player.WaitFor("SelectCharacterUI (SelectCharacterUIViewLogic)"); // the saved login logs in
                player.Do("click selectcharacter Quit");
                Assert.True(player.Quits());
            }
        }
    }
}
