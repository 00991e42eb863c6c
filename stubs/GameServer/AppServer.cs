// Stand-in for the game's app (game) server: the character's session once the
// login server has handed it over, answered from the World's state and the request.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class AppServer
    {
        private readonly StandInServer _server;

        internal AppServer(StandInServer server)
        {
            _server = server;
        }

        internal void Handle(Connection client, CommandEnum cmd, string json)
        {
            var world = _server.World;
            lock (world)
                Handle(world, client, cmd, json);
        }

        private void Handle(World world, Connection client, CommandEnum cmd, string json)
        {
            switch (cmd)
            {
                case CommandEnum.Version:
                    client.Send(CommandEnum.Version, _server.Version);
                    break;
                case CommandEnum.Time:
                    client.Send(CommandEnum.Time, DateTime.Now.Ticks);
                    break;
                case CommandEnum.Login:
                    var login = JsonConvert.DeserializeObject<Login>(json);
                    client.LoginName = world.IsValid(login) ? login.Name : null;
                    break;
                case CommandEnum.CharSelection:
                    var character = world.Character(client.LoginName, JsonConvert.DeserializeObject<string>(json));
                    if (character == null)
                    {
                        client.Send(CommandEnum.Error, "Персонаж не найден.");
                        break;
                    }
                    client.Character = character;
                    EnterGame(client, character);
                    HandleSocial(client, character, cmd, json); // the pilot's contacts and missions
                    HandleTravel(client, character, cmd, json); // in space: the ship arrives in warp
                    break;
                default:
                    if (client.Character == null)
                        break;
                    HandleStation(client, client.Character, cmd, json);
                    HandleSkillsAndProduction(client, client.Character, cmd, json);
                    HandleMarket(client, client.Character, cmd, json);
                    HandleSocial(client, client.Character, cmd, json);
                    HandleSpace(client, client.Character, cmd, json);
                    HandleTravel(client, client.Character, cmd, json);
                    HandleNotifications(client, client.Character, cmd, json);
                    break;
            }
        }

        // Each area answers its own requests in its own file; an area with no file answers nothing.
        partial void HandleStation(Connection client, Character character, CommandEnum cmd, string json);
        partial void HandleSkillsAndProduction(Connection client, Character character, CommandEnum cmd, string json);
        partial void HandleMarket(Connection client, Character character, CommandEnum cmd, string json);
        partial void HandleSocial(Connection client, Character character, CommandEnum cmd, string json);
        partial void HandleSpace(Connection client, Character character, CommandEnum cmd, string json);
        partial void HandleTravel(Connection client, Character character, CommandEnum cmd, string json);
        partial void HandleNotifications(Connection client, Character character, CommandEnum cmd, string json);

        /// <summary>
        /// The character first, then what the loading screen counts (eight steps), then the ship's state.
        /// After DockOk (<paramref name="docked"/>) the docking loading screen counts six more steps and the character is known.
        /// </summary>
        private void EnterGame(Connection client, Character character, bool docked = false)
        {
            var ship = character.CurrentShip;
            _server.World.FinishLearning(character); // what ended while away: a poll while loading would overcount the loading steps
            _server.World.FinishProduction(character);
            if (!docked)
                client.Send(CommandEnum.CharSelection, character);
            client.Send(CommandEnum.StationGetInformation, character.InStation ? _server.World.StationOf(character) : null);
            if (character.InStation)
            {
                client.Send(CommandEnum.StationGetStock, _server.World.Storage(character));
                client.Send(CommandEnum.GetHangarAroundShips, new List<Ship>());
                client.Send(CommandEnum.GetCurrentStationProductionLines, _server.World.ProductionLines(character));
            }
            client.Send(CommandEnum.GetCharacterShipsOnStation, new List<Ship> { ship });
            client.Send(CommandEnum.GetMySkills, _server.World.Skills(character));
            client.Send(CommandEnum.GetMyLearningSkills, _server.World.LearningSkills(character));
            if (!docked)
            {
                client.Send(CommandEnum.GetMyProductionSchemes, _server.World.ProductionSchemes(character));
                client.Send(CommandEnum.GetUserProductionOnLines, _server.World.Production(character));
            }
            client.Send(CommandEnum.MainShipEquipment, ship.UserShipEquipment);
            client.Send(CommandEnum.MainShipValue, ValuesOf(character));
            client.Send(CommandEnum.GetCargo, _server.World.Cargo(ship));
            client.Send(CommandEnum.Credits, character.Wallet);
        }
    }
}
