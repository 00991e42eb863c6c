// Stand-in for the game's servers: one market per station, its sell offers (positive price) and buy orders
// (negative price, as the client shows them with Price × -1), seeded with the trade agent's lots.
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;

namespace GameServer
{
    internal sealed partial class World
    {
        /// <summary>The trade agent's name: the client shows it as "Торговый агент".</summary>
        internal const string TradeAgent = "bot";

        private readonly Dictionary<string, List<Market>> _markets = new Dictionary<string, List<Market>>();
        private int _lastMarketId;

        /// <summary>
        /// The market of a station; at first the trade agent sells the materials and the fuel of the item data
        /// and buys the ores.
        /// </summary>
        internal List<Market> MarketAt(int systemId, int instanceId)
        {
            var key = systemId + "#" + instanceId;
            if (_markets.TryGetValue(key, out var lots))
                return lots;
            _markets.Add(key, lots = new List<Market>());
            foreach (var item in StaticValues.OtherItemsStatic)
            {
                if (item.Group == ItemGroupEnum.Material || item.Group == ItemGroupEnum.Fuel)
                    AddLot(lots, TradeAgent, systemId, instanceId, item.Name, 500, 20);
                else if (item.Group == ItemGroupEnum.BaseResource)
                    AddLot(lots, TradeAgent, systemId, instanceId, item.Name, 1000, -5);
            }
            return lots;
        }

        private void AddLot(List<Market> lots, string owner, int systemId, int instanceId, string itemName, int count, int price)
        {
            lots.Add(new Market
            {
                Id = ++_lastMarketId, CharacterName = owner, SystemID = systemId, InstanceID = instanceId,
                ItemName = itemName, Count = count, Price = price
            });
        }

        /// <summary>The sell offers (<paramref name="orders"/> false) or buy orders of an item at the character's station.</summary>
        internal List<Market> Lots(Character character, string itemName, bool orders)
        {
            return MarketAt(character.SystemID, character.InstanceID).Where(l => l.ItemName == itemName && l.Price < 0 == orders).ToList();
        }

        /// <summary>The character's own sell offers or buy orders at all stations.</summary>
        internal List<Market> OwnLots(Character character, bool orders)
        {
            return _markets.Values.SelectMany(m => m).Where(l => l.CharacterName == character.Name && l.Price < 0 == orders).ToList();
        }

        /// <summary>
        /// Buys from a sell offer: price × count leaves the wallet for the seller's, the items go to the buyer's storage
        /// at the offer's station. The owner taking back own goods pays itself. Null when done, else why not.
        /// </summary>
        internal string Buy(Character character, Market request)
        {
            var offer = _markets.Values.SelectMany(m => m).FirstOrDefault(l => l.Id == request.Id && l.Price > 0);
            if (!character.InStation || offer == null || request.Count <= 0 || request.Count > offer.Count)
                return "Столько предметов не продается.";
            int cost = offer.Price * request.Count;
            if (cost > character.Wallet)
                return "Недостаточно кредитов.";
            character.Wallet -= cost;
            var seller = Pilot(offer.CharacterName);
            if (seller != null)
                seller.Wallet += cost;
            Put(Storage(character.Name, offer.SystemID, offer.InstanceID), offer.ItemName, request.Count);
            Shrink(offer, request.Count);
            return null;
        }

        /// <summary>
        /// Sells into a buy order from the storage at the order's station: the held price × count goes to the seller,
        /// the items to the buyer's storage there. Null when done, else why not.
        /// </summary>
        internal string Sell(Character character, Market request)
        {
            var order = _markets.Values.SelectMany(m => m).FirstOrDefault(l => l.Id == request.Id && l.Price < 0);
            if (!character.InStation || order == null || request.Count <= 0 || request.Count > order.Count)
                return "Столько предметов не заказано.";
            if (!Take(Storage(character.Name, order.SystemID, order.InstanceID), order.ItemName, request.Count))
                return "Недостаточно предметов на складе.";
            character.Wallet += -order.Price * request.Count;
            if (order.CharacterName != TradeAgent)
                Put(Storage(order.CharacterName, order.SystemID, order.InstanceID), order.ItemName, request.Count);
            Shrink(order, request.Count);
            return null;
        }

        private void Shrink(Market lot, int count)
        {
            lot.Count -= count;
            if (lot.Count == 0)
                MarketAt(lot.SystemID, lot.InstanceID).Remove(lot);
        }

        /// <summary>Puts items of the storage up for sale at the character's station, at the price sent.</summary>
        internal string PutUpForSale(Character character, Market request)
        {
            if (!character.InStation || request.Price <= 0 || StaticValues.GetItemFromStaticData(request.ItemName) == null)
                return "Неверная цена.";
            if (!Take(Storage(character), request.ItemName, request.Count))
                return "Недостаточно предметов на складе.";
            AddLot(MarketAt(character.SystemID, character.InstanceID), character.Name, character.SystemID, character.InstanceID,
                request.ItemName, request.Count, request.Price);
            return null;
        }

        /// <summary>Creates a buy order at the character's station; its price × count is held from the wallet.</summary>
        internal string CreateOrder(Character character, Market request)
        {
            if (!character.InStation || request.Price <= 0 || request.Count <= 0 || StaticValues.GetItemFromStaticData(request.ItemName) == null)
                return "Неверная цена или количество.";
            if (request.Price * request.Count > character.Wallet)
                return "Недостаточно кредитов.";
            character.Wallet -= request.Price * request.Count;
            AddLot(MarketAt(character.SystemID, character.InstanceID), character.Name, character.SystemID, character.InstanceID,
                request.ItemName, request.Count, -request.Price);
            return null;
        }
    }
}
