// Stand-in for the game's login server: accounts, characters and the hand-over
// to the app server, answered from the World's state and the request.
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class LoginServer
    {
        private readonly StandInServer _server;

        internal LoginServer(StandInServer server)
        {
            _server = server;
        }

        internal void Handle(Connection client, CommandEnum cmd, string json)
        {
            var world = _server.World;
            switch (cmd)
            {
                case CommandEnum.Version:
                    client.Send(CommandEnum.Version, _server.Version);
                    client.Send(CommandEnum.GetOnlineCount, _server.OnlineCount);
                    break;
                case CommandEnum.GetOnlineCount:
                    client.Send(CommandEnum.GetOnlineCount, _server.OnlineCount);
                    break;
                case CommandEnum.Time:
                    client.Send(CommandEnum.Time, System.DateTime.Now.Ticks);
                    break;
                case CommandEnum.Registration:
                    client.Send(world.Register(JsonConvert.DeserializeObject<Login>(json)) ? CommandEnum.RegOk : CommandEnum.RegBad, string.Empty);
                    break;
                case CommandEnum.Login:
                    var login = JsonConvert.DeserializeObject<Login>(json);
                    if (world.IsValid(login))
                    {
                        client.LoginName = login.Name;
                        client.Send(CommandEnum.Login, world.CharactersOf(login.Name));
                    }
                    else
                    {
                        client.Send(CommandEnum.LoginBad, string.Empty);
                    }
                    break;
                case CommandEnum.ForgotPassword:
                    var email = JsonConvert.DeserializeObject<string>(json);
                    client.Send(CommandEnum.SMS, new ChatMessage
                    {
                        Character = string.Empty,
                        ChatId = "SystemNotification",
                        MessageType = MessageEnum.ForgotPassword,
                        Text = world.HasAccount(email)
                            ? "Ссылка для восстановления пароля отправлена на " + email + "."
                            : "Аккаунт " + email + " не найден."
                    });
                    break;
                case CommandEnum.CharСreation:
                    if (client.LoginName == null)
                        break;
                    if (world.CreateCharacter(client.LoginName, JsonConvert.DeserializeObject<CreateCharacter>(json)) == null)
                        client.Send(CommandEnum.CharBad, string.Empty);
                    else
                        client.Send(CommandEnum.Login, world.CharactersOf(client.LoginName));
                    break;
                case CommandEnum.CharSelection:
                    var name = JsonConvert.DeserializeObject<string>(json);
                    var character = world.Character(client.LoginName, name);
                    if (character == null)
                    {
                        client.Send(CommandEnum.Error, "Персонаж " + name + " не найден.");
                        break;
                    }
                    Entered(client, character);
                    // The app server is reached at the address by which the client reached this server.
                    client.Send(CommandEnum.Connect, client.LocalAddress + ":" + _server.AppPort);
                    break;
            }
        }
    }
}
