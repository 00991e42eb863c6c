// Stand-in for the game's app (game) server: the character's session once the
// login server has handed it over, answered from the World's state and the request.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed class AppServer
    {
        private readonly StandInServer _server;

        internal AppServer(StandInServer server)
        {
            _server = server;
        }

        internal void Handle(Connection client, CommandEnum cmd, string json)
        {
            var world = _server.World;
            switch (cmd)
            {
                case CommandEnum.Version:
                    client.Send(CommandEnum.Version, World.Version);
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
                    EnterGame(client, character);
                    break;
                case CommandEnum.CheckStationEventsAfterDocking:
                    client.Send(CommandEnum.GetDialog, null);
                    break;
            }
        }

        /// <summary>The character first, then what the loading screen counts (eight steps), then the ship's state.</summary>
        private void EnterGame(Connection client, Character character)
        {
            var ship = character.CurrentShip;
            client.Send(CommandEnum.CharSelection, character);
            client.Send(CommandEnum.StationGetInformation, character.InStation ? _server.World.StationOf(character) : null);
            if (character.InStation)
            {
                client.Send(CommandEnum.StationGetStock, new List<CommonItem>());
                client.Send(CommandEnum.GetHangarAroundShips, new List<Ship>());
            }
            client.Send(CommandEnum.GetCharacterShipsOnStation, new List<Ship> { ship });
            client.Send(CommandEnum.GetMySkills, new List<UserSkill>());
            client.Send(CommandEnum.GetMyLearningSkills, new List<LearningSkill>());
            client.Send(CommandEnum.GetMyProductionSchemes, new List<UserProductionScheme>());
            client.Send(CommandEnum.GetUserProductionOnLines, new List<CurrentProduction>());
            client.Send(CommandEnum.MainShipEquipment, ship.UserShipEquipment);
            client.Send(CommandEnum.MainShipValue, new ShipCurrentValues
            {
                CharacterName = character.Name,
                ShipName = ship.Name,
                CurrentArmor = ship.Armor,
                CurrentShield = ship.Shield,
                CurrentEnergy = ship.CurrentEnergy,
                CurrentFuel = ship.CurrentFuel
            });
            client.Send(CommandEnum.GetCargo, new List<CommonItem>());
            client.Send(CommandEnum.Credits, character.Wallet);
        }
    }
}
