/*
 * Drives game clients through text commands (Do, WaitFor on the dumped screen) against a shared
 * server, and checks the server's World directly under a lock on that world object. Enter takes a
 * fresh client through login, the version notes and character choice. SecondPilot puts another
 * account's pilot on the same server and station, so two clients share one world. Until polls the
 * world for states that the client produced. TalkToAgent opens the station agent's dialog for the
 * agent and mission tests, and the last test checks that rejected input reaches neither the chat
 * nor the feedback store.
 */
using System;
using System.Linq;
using System.Threading;
using GameServer;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>Social and information: chat, feedback, voting, rating, news, FAQ, contacts and agents, dialogs and missions, logbook.</summary>
    public class SocialTests
    {
        /// <summary>
        /// Login name of the second account: SecondPilot and the rating test register it and enter
        /// with it.
        /// </summary>
        const string OtherEmail = "zed@example.org";

        /// <summary>Starts the game, logs in and enters with the account's first character.</summary>
        static Player Enter(Player player, string email = Player.Email)
        {
            // The login fields exist only once LoginUI is on screen, so typing must wait for it.
            player.Start().WaitFor("LoginUI");
            player.Do("type login _loginInputField " + email);
            player.Do("type login _passInputField " + Player.Password);
            player.Do("click login Connect");
            // Connecting shows the version notes first; they must be closed before the character
            // list takes clicks.
            player.WaitFor("Новое в версии 0.2.15");
            player.Do("click aboutversion Close");
            // Index 0 picks the account's first character; the caller waits for whichever screen
            // it expects next.
            player.Do("click selectcharacter SelectCharacter 0");
            return player;
        }

        /// <summary>A pilot of another account, docked at the same station, playing on the first player's server.</summary>
        static Player SecondPilot(Player first, string name = "Zed Orion")
        {
            // Server threads use the same World, so registration and creation run under its lock.
            // The character is created only when Register returns true, so it is never created
            // after a failed registration.
            lock (first.Server.World)
                if (first.Server.World.Register(new Login { Name = OtherEmail, Pass = Player.Password }))
                    first.Server.World.CreateCharacter(OtherEmail, new CreateCharacter { CharacterName = name, AvatarId = 5 });
            // The new client gets the first client's Server, so both read and change one World.
            var second = Enter(new Player(server: first.Server), OtherEmail);
            // Returns only once the docked station view is shown, so callers can act at the
            // station at once.
            second.WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");
            return second;
        }

        /// <summary>Waits until the server's world holds what the client sent.</summary>
        static void Until(Player player, Func<World, bool> condition)
        {
            // Allows 20 seconds; with 100 ms pauses that is about 200 checks.
            var end = DateTime.Now.AddSeconds(20);
            while (true)
            {
                // The condition reads the world under its lock, so it never sees a half-applied
                // server update.
                lock (player.Server.World)
                    if (condition(player.Server.World))
                        return;
                // The deadline is checked only after a failed condition, so a state reached in
                // time always passes.
                Assert.True(DateTime.Now < end, "the server's world did not change");
                Thread.Sleep(100);
            }
        }

        /// <summary>Talks to the station's agent as the terminal's agents tab does: the agent, then "start conversation".</summary>
        static void TalkToAgent(Player player)
        {
            player.Do("click fastpanel OpenUIByName Terminal");
            // The agent's list entry appears only once the terminal has loaded, so the press must
            // wait for it.
            player.WaitFor("Агент Aurora Prime\\nRepublic");
            player.Do("press agents _listItemPrefab_0/SlotButton");
            player.WaitFor("Начать разговор");
            player.Do("press agents Начать разговор");
            player.WaitFor("\"Есть ли для меня задание?\""); // the greeting's phrases, none of them of an earlier node
            // The greeting must sit in the DialogView part of the screen, not just anywhere in the
            // dump.
            Assert.Contains("Здравствуйте, пилот. Чем могу помочь?", player.WaitFor("DialogView"));
        }

        [Fact]
        public void Chat_EveryPilotAtTheStationReadsIt_AndTheOthersUnreadCountRises()
        {
            // Two clients on one server; the second is disposed before the first.
            using (var kira = Player.Docked())
            using (var zed = SecondPilot(kira))
            {
                kira.Do("click fastpanel OpenUIByName Chat");
                kira.Do("type chat _chatInputField Привет, Zed!");
                kira.Do("click chat SendMessage");
                kira.WaitFor("(local)Kira Nova: Привет, Zed!");

                // Before opening the chat, the second pilot's menu must show one unread message:
                // the first pilot's.
                zed.Do("click fastpanel OpenUIByName OpenMenu");
                zed.WaitFor("_countBlock: \"1\"");
                zed.Do("click fastpanel OpenUIByName Chat");
                zed.Do("type chat _chatInputField Привет, Kira.");
                // The second pilot sends through the input's finish handler, not the send button,
                // so both send paths are covered.
                zed.Do("click chat TextForChatFinishInput");
                zed.WaitFor("(local)Zed Orion: Привет, Kira.");
                // The second pilot's chat also holds the message sent before it opened the chat.
                Assert.Contains("(local)Kira Nova: Привет, Zed!", zed.Screen);
                kira.WaitFor("(local)Zed Orion: Привет, Kira.");
            }
        }

        [Fact]
        public void Feedback_IsKeptByTheServer()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName FeedBack");
                // Running the text command on an empty field must not offer a send button.
                player.Do("click feedback ChangeTextCommand");
                player.WaitFor("input _feedBackInputField: \"\"\n=="); // nothing to send yet: no send button
                player.Do("type feedback _feedBackInputField Добавьте больше станций");
                // Once there is text, the same command brings up the send button.
                player.Do("click feedback ChangeTextCommand");
                player.WaitFor("button _sendFeedBackButton");
                player.Do("click feedback SendFeedBack");

                // A sent feedback clears the field; the server must then hold it with the author's
                // character name.
                player.WaitFor("input _feedBackInputField: \"\"");
                Until(player, world => world.Feedbacks.Any(f => f.CharacterName == "Kira Nova" && f.Text == "Добавьте больше станций"));
            }
        }

        [Fact]
        public void Voting_ShowsTheCounts_WithoutTheBotRows_AndMarksTheOwnVote()
        {
            using (var player = Player.Docked())
            {
                // World setup runs under the lock because the server may be reading the feedback
                // list.
                lock (player.Server.World)
                {
                    // a row that is not "text#icon type#icon" is left out; the options after it are still shown
                    player.Server.World.Feedbacks.Insert(0, new Feedback { CharacterName = "BOT", Text = "#VOTE#Без значка", NewsDate = DateTime.Now });
                    // Another character's vote gives the first option a count of 1 before the
                    // player votes.
                    player.Server.World.VoteFor("Zed Orion", "Новые корабли");
                }
                player.Do("click fastpanel OpenUIByName CharacterTabController");
                player.Do("press charactertabcontroller Голосование");
                // Waiting for the third item makes sure the whole list has been drawn before the
                // counts are read.
                string votes = player.WaitFor("_listItemPrefab_2/CurrentText: \"Исследование систем\"");
                Assert.Contains("_listItemPrefab_0/CountText: \"1\"", votes);
                Assert.Contains("_listItemPrefab_0/_backgroundImage: RGBA(70, 141, 201, 255)", votes); // someone else's vote
                Assert.Contains("_listItemPrefab_1/CountText: \"0\"", votes);

                // The player votes for the second option.
                player.Do("press voting _listItemPrefab_1/ItemButton");

                // Green marks the player's own vote, blue someone else's. The second option's
                // count goes to 1 and the third stays 0.
                votes = player.WaitFor("_listItemPrefab_1/_backgroundImage: RGBA(70, 126, 48, 255)");
                Assert.Contains("_listItemPrefab_1/CountText: \"1\"", votes);
                Assert.Contains("_listItemPrefab_2/CountText: \"0\"", votes);
            }
        }

        [Fact]
        public void Rating_ListsThePilots_MarksTheNewOnes_AndAContactsOnlineFlag()
        {
            using (var kira = Player.WithAccount("Kira Nova"))
            {
                // The world is filled before Enter, so the first rating request already sees all
                // three pilots.
                var world = kira.Server.World;
                world.Register(new Login { Name = "old@example.org", Pass = Player.Password });
                // Last entry ten days back gives "В гибернации 10 д" and leaves the row without
                // the "new" background.
                world.CreateCharacter("old@example.org", new CreateCharacter { CharacterName = "Old Timer" }).LastEnterDateTime = DateTime.Now.AddDays(-10);
                world.Register(new Login { Name = OtherEmail, Pass = Player.Password });
                world.CreateCharacter(OtherEmail, new CreateCharacter { CharacterName = "Zed Orion", AvatarId = 5 });
                // Meet makes the second pilot a contact of the first, which is what shows the
                // online indicator on its row.
                world.Meet("Kira Nova", "Zed Orion");
                Enter(kira).WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");

                kira.Do("click fastpanel OpenUIByName CharacterTabController");
                kira.Do("press charactertabcontroller Рейтинг");
                // The third row appears last, so waiting for it yields the complete list.
                string rating = kira.WaitFor("Zed Orion | В гибернации");
                Assert.Contains("_listItemPrefab_0/RatingText: \"Kira Nova | Входил", rating);
                Assert.Contains("_listItemPrefab_0/_backgroundImage: RGBA(70, 126, 48, 255)", rating); // the own row
                Assert.Contains("_listItemPrefab_1/RatingText: \"Old Timer | В гибернации 10 д", rating);
                Assert.DoesNotContain("_listItemPrefab_1/_backgroundImage", rating); // not new
                Assert.Contains("_listItemPrefab_2/OnlineIndicator: RGBA(255, 0, 0, 255)", rating); // a contact, offline
                Assert.Contains("_listItemPrefab_2/_backgroundImage: RGBA(70, 141, 201, 255)", rating); // new

                // Logging the contact in should turn its indicator from red to green after a
                // refresh.
                using (SecondPilot(kira))
                {
                    // The list is not redrawn by itself; the refresh button asks the server again.
                    kira.Do("click rating UpdateRatingButtonClick");
                    rating = kira.WaitFor("Zed Orion | Входил");
                    Assert.Contains("_listItemPrefab_2/OnlineIndicator: RGBA(0, 255, 0, 255)", rating);
                }
            }
        }

        [Fact]
        public void News_TheLatestFirst_ThenTheOnesBefore()
        {
            using (var player = Player.Docked())
            {
                // The news tab opens on the newest day, which has only the previous-day button.
                player.Do("click fastpanel OpenUIByName Terminal");
                player.Do("press terminaltabcontroller Новости");
                // The newest: the previous button only (a late screen may still show an older state, so the lines are matched together).
                player.WaitFor("станцию Cygnus Outpost.\"\n  button _newsDayPreviousButton: \"\"\n  image _titleImage");

                // false steps one day back; that day has both buttons, since newer and older news
                // exist.
                player.Do("click news SetNewDate false");
                string news = player.WaitFor("станцию Borealis Hub.\"\n  button _newsDayPreviousButton: \"\"\n  button _newsDayNextButton");
                Assert.Contains("Корпорация Federation открыла для пилотов станцию Borealis Hub.", news);
                // The date reads as abbreviated month, day, then the year minus 1800, followed by
                // the era text.
                Assert.Contains(DateTime.Today.AddDays(-1).ToString("MMM d ") + (DateTime.Today.AddDays(-1).Year - 1800) + " год от Пробуждения", news);

                player.Do("click news SetNewDate false");
                // A third step reaches the oldest day: only the next-day button is left.
                player.WaitFor("станцию Aurora Prime.\"\n  button _newsDayNextButton");
            }
        }

        [Fact]
        public void Faq_TableOfContentsAndPages()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Terminal");
                player.Do("press terminaltabcontroller Справка");
                player.WaitFor("\\nОглавление");
                // The "Рынок" contents entry jumps straight to page 15 of 22.
                player.Do("press faq Рынок");
                player.WaitFor("15 страница из 22");
                player.Do("click faq SetNewPage true");
                player.WaitFor("16 страница из 22");
                // Two steps back from 16 pass 15 and land on 14.
                player.Do("click faq SetNewPage false");
                player.Do("click faq SetNewPage false");
                player.WaitFor("14 страница из 22");
            }
        }

        [Fact]
        public void Contacts_TheStationsAgent_ThePilots_AndTheFreeCabins()
        {
            using (var kira = Player.WithAccount("Kira Nova", "Zed Orion"))
            {
                // Entering without clicking: the docked view must be shown before the fast panel
                // takes commands.
                Enter(kira).WaitFor("_stationOnlyDockUI (BaseUIViewLogic)");

                kira.Do("click fastpanel OpenUIByName Contacts"); // the menu's entry asks for the agents and the pilots
                kira.WaitFor("_listItemPrefab_0/SlotButton: \"Zed Orion\\nRepublic\""); // the pilots' list, filled when the reply comes
                kira.Do("press ContactsUI _listItemPrefab_0/SlotButton");
                // Pressing the pilot's row shows its details: name, corporation, ship and dock.
                kira.WaitFor("Имя: Zed Orion\\nКорпорация: Republic\\nКорабль: Zed Orion\\nДок A-2");

                // Agents tab: the station's level 1 agent, whose details offer the conversation
                // button.
                kira.Do("press agentsandmissions Агенты");
                kira.WaitFor("Агент Aurora Prime\\nRepublic");
                kira.Do("press agents _listItemPrefab_0/SlotButton");
                kira.WaitFor("Имя: Агент Aurora Prime\\nКорпорация: Republic\\nУровень агента: 1");
                Assert.Contains("button _button2: \"Начать разговор\"", kira.Screen);

                // The cabins tab lists a free cabin.
                kira.Do("press agentsandmissions Каюты");
                kira.WaitFor("button _listItemPrefab_0/SlotButton: \"Пустая каюта\"");
            }
        }

        [Fact]
        public void Agent_OffersADelivery_OneAtATime_AndTakesItBackOnlyAtItsStation()
        {
            using (var player = Player.Docked())
            {
                TalkToAgent(player);
                player.Do("press dialog Есть ли для меня задание?");
                // The offer names the cargo (5 Food), where it is collected and where it goes.
                player.WaitFor("нужно забрать Food в количестве 5 со склада на станции Aurora Prime (Aurora I) и доставить на станцию Borealis Hub (Borealis I)");
                player.Do("press dialog Берусь за задание.");
                player.WaitFor("Груз уже на складе этой станции. Удачного полета!");
                // Accepting puts one mission for Borealis Hub in the world and the 5 Food into the
                // station storage.
                lock (player.Server.World)
                {
                    var kira = player.Server.World.Character(Player.Email, "Kira Nova");
                    Assert.Equal("Borealis Hub", Assert.Single(player.Server.World.MissionsOf(kira)).StationTo);
                    Assert.Equal(5, player.Server.World.Storage(kira).Single(i => i.ItemName == "Food").Count);
                }
                // Saying goodbye closes the dialog and returns to the station view.
                player.Do("press dialog До свидания.");
                player.WaitFor("== StationOnlyDockView");

                TalkToAgent(player);
                // While a delivery is open, the agent has no other job to give.
                player.Do("press dialog Есть ли для меня задание?");
                player.WaitFor("Извините, сейчас у меня нет для вас задания.");
                player.Do("press dialog До свидания.");
                TalkToAgent(player);
                // Claiming the delivery at the wrong station is refused with the station where it
                // must be handed in.
                player.Do("press dialog Я доставил груз.");
                player.WaitFor("Задание нужно сдать на станции Borealis Hub.");
            }
        }

        /// <summary>A pilot with a delivery for Borealis Hub, docked there with the goods in its storage.</summary>
        static Player WithDeliveryDone()
        {
            // The state is built straight in the world, not through a client; the client is not
            // yet logged in.
            var player = Player.WithAccount("Kira Nova");
            var world = player.Server.World;
            var kira = world.Character(Player.Email, "Kira Nova");
            // The conversation is started and the first reply is chosen twice, which leaves the
            // pilot holding the delivery mission.
            world.StartTalk(kira, "Агент Aurora Prime");
            world.Choose(kira, 0);
            world.Choose(kira, 0);
            // Storage(kira) depends on where the character is, so the order matters. Take empties
            // the first station's storage, SystemID 2 moves the character, and Put fills the
            // storage there.
            World.Take(world.Storage(kira), "Food", 5);
            kira.SystemID = 2;
            World.Put(world.Storage(kira), "Food", 5);
            return player;
        }

        [Fact]
        public void Agent_WaitingForTheDelivery_TalksAfterDocking_AndTakesIt()
        {
            using (var player = WithDeliveryDone())
            {
                // No wait for the docked view: the waiting agent's dialog opens by itself once
                // docked.
                Enter(player);

                player.WaitFor("Имя: Агент Borealis Hub\\nКорпорация: Federation"); // the dialog opens by itself
                player.Do("press dialog Я доставил груз.");
                player.WaitFor("Задание выполнено. Спасибо, пилот!");
                // Handing in removes the mission and takes the Food out of the storage at the
                // destination.
                Until(player, world => world.Missions.Count == 0 && world.Storage("Kira Nova", 2, 2).All(i => i.ItemName != "Food"));
            }
        }

        [Fact]
        public void Logbook_ShowsTheMissionsWithTheirIconAndText()
        {
            using (var player = WithDeliveryDone())
            {
                Enter(player);
                // The agent's dialog opens at docking and must be closed before the terminal can
                // be used.
                player.WaitFor("Агент Borealis Hub");
                player.Do("press dialog До свидания.");

                player.Do("click fastpanel OpenUIByName Terminal");
                // The logbook tab lists the mission with the cargo's icon; pressing it shows the
                // description.
                player.Do("press agentsandmissions Журнал");
                player.WaitFor("image _listItemPrefab_0/SlotButton: Food");
                player.Do("press logbook Доставка груза");
                player.WaitFor("Описание миссии:\\nнужно забрать Food в количестве 5 со склада на станции Aurora Prime");
            }
        }

        [Fact]
        public void Mistakes_AnEmptyChatMessage_ALongFeedback_AndNoNewerNews_SendNothingOrChangeNothing()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Chat");
                // Send with an empty field; only the later "ping" may reach the server, as checked
                // at the end.
                player.Do("click chat SendMessage");
                player.Do("type chat _chatInputField ping");
                player.Do("click chat SendMessage");
                player.WaitFor("(local)Kira Nova: ping");

                player.Do("click fastpanel OpenUIByName FeedBack");
                // 256 characters, which the feedback panel refuses to send.
                string tooLong = new string('x', 256);
                player.Do("type feedback _feedBackInputField " + tooLong);
                player.Do("click feedback SendFeedBack");
                player.WaitFor("input _feedBackInputField: \"" + tooLong + "\""); // kept for shortening, not sent

                player.Do("click fastpanel OpenUIByName Terminal");
                player.Do("press terminaltabcontroller Новости");
                player.WaitFor("станцию Cygnus Outpost.");
                // true asks for a newer day, but the newest is already shown.
                player.Do("click news SetNewDate true");
                // The pause lets any reply arrive; the newest day with only its previous button
                // must still be shown.
                player.Do("wait 1");
                player.WaitFor("станцию Cygnus Outpost.\"\n  button _newsDayPreviousButton: \"\"\n  image _titleImage");
                lock (player.Server.World)
                {
                    // One chat message and no feedback from this pilot: the empty message and the
                    // long text sent nothing.
                    Assert.Single(player.Server.World.Chat);
                    Assert.Empty(player.Server.World.Feedbacks.Where(f => f.CharacterName == "Kira Nova"));
                }
            }
        }
    }
}
