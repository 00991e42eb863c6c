// Stand-in for the game's app server: the station services (storage and cargo, refining, refuel, repair,
// fitting, the hangar), answered from the World with the state that each request changes.
using System.Linq;
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class AppServer
    {
        partial void HandleStation(Connection client, Character character, CommandEnum cmd, string json)
        {
            var world = _server.World;
            switch (cmd)
            {
                case CommandEnum.GetCargo:
                    client.Send(CommandEnum.GetCargo, world.Cargo(character.CurrentShip));
                    break;
                case CommandEnum.StationGetStock:
                    client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    break;
                case CommandEnum.ItemFromCargoToStorage:
                case CommandEnum.ItemFromStorageToCargo:
                    world.MoveItem(character, JsonConvert.DeserializeObject<CommonItem>(json), cmd == CommandEnum.ItemFromStorageToCargo);
                    client.Send(CommandEnum.GetCargo, world.Cargo(character.CurrentShip));
                    client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    break;
                case CommandEnum.RefineOre:
                    world.RefineOre(character, JsonConvert.DeserializeObject<CommonItem>(json));
                    client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    break;
                case CommandEnum.RefuelFromStorage:
                    world.RefuelFromStorage(character, JsonConvert.DeserializeObject<CommonItem>(json));
                    client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    client.Send(CommandEnum.MainShipValue, ValuesOf(character));
                    break;
                case CommandEnum.Refill:
                case CommandEnum.RepairArmor:
                    world.FillUp(character, cmd == CommandEnum.Refill);
                    client.Send(CommandEnum.MainShipValue, ValuesOf(character));
                    client.Send(CommandEnum.Credits, character.Wallet);
                    break;
                case CommandEnum.GetCurrentShip:
                    client.Send(CommandEnum.GetCurrentShip, character.CurrentShip);
                    break;
                case CommandEnum.ItemFromStorageToEquip:
                case CommandEnum.ItemFromEquipToStorage:
                    if (cmd == CommandEnum.ItemFromStorageToEquip)
                        world.Fit(character, JsonConvert.DeserializeObject<EquipmentSlot>(json));
                    else
                        world.Unfit(character, JsonConvert.DeserializeObject<ShipEquipment>(json));
                    client.Send(CommandEnum.MainShipEquipment, character.CurrentShip.UserShipEquipment);
                    client.Send(CommandEnum.MainShipValue, ValuesOf(character));
                    client.Send(CommandEnum.StationGetStock, world.Storage(character));
                    break;
                case CommandEnum.HangarShipGet:
                case CommandEnum.ShipRename:
                    if (cmd == CommandEnum.ShipRename)
                        world.Rename(character, JsonConvert.DeserializeObject<string>(json));
                    client.Send(CommandEnum.HangarShipGet, world.Hangar(character));
                    break;
                case CommandEnum.ShipChange:
                    var ship = world.ChangeShip(character, JsonConvert.DeserializeObject<int>(json));
                    if (ship == null)
                        break;
                    foreach (var player in _server.PlayersAt(character.SystemID, character.InstanceID).Where(p => p.Character.InStation))
                        player.Send(CommandEnum.ShipChange, ship);
                    client.Send(CommandEnum.HangarShipGet, world.Hangar(character));
                    client.Send(CommandEnum.MainShipEquipment, ship.UserShipEquipment);
                    client.Send(CommandEnum.GetCargo, world.Cargo(ship));
                    break;
            }
        }

        /// <summary>The flown ship's armor, shield, energy and fuel (MainShipValue).</summary>
        private static ShipCurrentValues ValuesOf(Character character)
        {
            var ship = character.CurrentShip;
            return new ShipCurrentValues
            {
                CharacterName = character.Name,
                ShipName = ship.Name,
                CurrentArmor = ship.Armor,
                CurrentShield = ship.Shield,
                CurrentEnergy = ship.CurrentEnergy,
                CurrentFuel = ship.CurrentFuel
            };
        }
    }
}
