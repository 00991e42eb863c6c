// Stand-in for the game's app (game) server: the social requests (local chat, feedback and votes, rating,
// news, agents, contacts, dialogs and missions), answered from the World's state and the request.
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class AppServer
    {
        partial void HandleSocial(Connection client, Character character, CommandEnum cmd, string json)
        {
            var world = _server.World;
            switch (cmd)
            {
                case CommandEnum.CharSelection:
                    EnterSocial(client, character);
                    break;
                case CommandEnum.SMS:
                    Say(client, character, JsonConvert.DeserializeObject<ChatMessage>(json).Text);
                    break;
                case CommandEnum.FeedBack:
                    var text = JsonConvert.DeserializeObject<string>(json);
                    if (!text.StartsWith(World.Vote))
                    {
                        world.Feedbacks.Add(new Feedback { CharacterName = character.Name, Text = text, NewsDate = System.DateTime.Now });
                        break;
                    }
                    if (text.Length > World.Vote.Length)
                        world.VoteFor(character.Name, text.Substring(World.Vote.Length));
                    client.Send(CommandEnum.FeedBack, world.Votes());
                    break;
                case CommandEnum.GetRating:
                    client.Send(CommandEnum.GetRating, world.Rating(IsOnline));
                    break;
                case CommandEnum.GetNews:
                    client.Send(CommandEnum.GetNews, world.NewsAt(JsonConvert.DeserializeObject<int>(json)));
                    break;
                case CommandEnum.GetAgentsByStation:
                    client.Send(CommandEnum.GetAgentsByStation, world.AgentsAt(character));
                    break;
                case CommandEnum.GetContactList:
                    client.Send(CommandEnum.GetContactList, world.Pilots(character, IsOnline));
                    break;
                case CommandEnum.GetDialog:
                    client.Send(CommandEnum.GetDialog, world.StartTalk(character, JsonConvert.DeserializeObject<string>(json)));
                    break;
                case CommandEnum.CheckStationEventsAfterDocking:
                    client.Send(CommandEnum.GetDialog, world.StartTalk(character, world.AgentWaitingFor(character)?.Name));
                    break;
                case CommandEnum.SelectDialogPhrase:
                    var missions = world.MissionsOf(character).Count;
                    client.Send(CommandEnum.GetDialog, world.Choose(character, JsonConvert.DeserializeObject<int>(json)));
                    if (missions != world.MissionsOf(character).Count)
                    {
                        client.Send(CommandEnum.GetAllMyMissions, world.MissionsOf(character));
                        client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    }
                    break;
            }
        }

        private bool IsOnline(string characterName) => _server.PlayerNamed(characterName) != null;

        /// <summary>A pilot enters the game (the login server sent its contact list): its missions; those who have it in their contacts see it online.</summary>
        private void EnterSocial(Connection client, Character character)
        {
            var world = _server.World;
            character.LastEnterDateTime = System.DateTime.Now;
            foreach (var name in world.ContactsKnowing(character.Name))
                _server.PlayerNamed(name)?.Send(CommandEnum.AddToMyContactList, new MyContacts { CharacterName = name, ContactName = character.Name });
            client.Send(CommandEnum.GetAllMyMissions, world.MissionsOf(character));
        }

        /// <summary>The local chat: every pilot at the place hears it, the speaker too; those who hear it become the speaker's contacts.</summary>
        private void Say(Connection client, Character character, string text)
        {
            var world = _server.World;
            var message = new ChatMessage { ChatId = "local", Character = character.Name, AvatarId = character.AvatarId, Text = text, MessageType = MessageEnum.LocalChat };
            world.Chat.Add(message);
            foreach (var player in _server.PlayersAt(character.SystemID, character.InstanceID))
            {
                player.Send(CommandEnum.SMS, message);
                if (!world.Meet(character.Name, player.Character.Name))
                    continue;
                foreach (var pilot in new[] { client, player })
                    _server.LoginOf(pilot.LoginName)?.Send(CommandEnum.GetMyContactList, world.MyContactList(pilot.Character.Name, IsOnline));
            }
        }
    }
}
