// Stand-in for the game's app server: the station's market (offers, orders, my goods and my orders),
// answered from the World with the commands that the client handles.
using Newtonsoft.Json;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class AppServer
    {
        partial void HandleMarket(Connection client, Character character, CommandEnum cmd, string json)
        {
            var world = _server.World;
            Market request;
            string refused;
            switch (cmd)
            {
                case CommandEnum.GaloMarketGetItemGoods:
                case CommandEnum.GaloMarketGetItemOrders:
                    bool orders = cmd == CommandEnum.GaloMarketGetItemOrders;
                    client.Send(orders ? CommandEnum.GaloMarketGetOrders : CommandEnum.GaloMarketGetItem,
                        world.Lots(character, JsonConvert.DeserializeObject<Market>(json).ItemName, orders));
                    return;
                case CommandEnum.GetMyGoods:
                case CommandEnum.GetMyOrders:
                    client.Send(cmd == CommandEnum.GetMyGoods ? CommandEnum.GaloMarketGetCharacterGoods : CommandEnum.GaloMarketGetCharacterOrders,
                        world.OwnLots(character, cmd == CommandEnum.GetMyOrders));
                    return;
                case CommandEnum.GaloMarketBuyItemFromMarket:
                case CommandEnum.CreateSellOrder: // my goods: taken back, bought from oneself
                    refused = world.Buy(character, request = JsonConvert.DeserializeObject<Market>(json));
                    break;
                case CommandEnum.GaloMarketSaleItemToMarket:
                case CommandEnum.BuyItemToOrder: // my orders: filled from the own storage
                    refused = world.Sell(character, request = JsonConvert.DeserializeObject<Market>(json));
                    break;
                case CommandEnum.ItemFromStorageToMarket:
                    refused = world.PutUpForSale(character, request = JsonConvert.DeserializeObject<Market>(json));
                    break;
                case CommandEnum.GaloMarketCreateOrder:
                    refused = world.CreateOrder(character, request = JsonConvert.DeserializeObject<Market>(json));
                    break;
                default:
                    return;
            }
            if (refused != null)
                client.Send(CommandEnum.Error, refused);
            client.Send(CommandEnum.Credits, character.Wallet); // before the lists, whose arrival shows the wallet
            client.Send(CommandEnum.StationGetStock, world.Storage(character));
            if (cmd == CommandEnum.GaloMarketBuyItemFromMarket)
                client.Send(CommandEnum.GaloMarketGetItem, world.Lots(character, request.ItemName, false));
            if (cmd == CommandEnum.GaloMarketSaleItemToMarket)
                client.Send(CommandEnum.GaloMarketGetOrders, world.Lots(character, request.ItemName, true));
            client.Send(CommandEnum.GaloMarketGetCharacterGoods, world.OwnLots(character, false));
            client.Send(CommandEnum.GaloMarketGetCharacterOrders, world.OwnLots(character, true));
        }
    }
}
