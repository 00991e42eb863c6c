using System.Linq;
using GameServer;
using SqlAdapter;
using Xunit;

namespace Client.Tests
{
    /// <summary>The station's market, docked at Aurora Prime: the trade agent sells materials at 20 and buys ore at 5.</summary>
    public class MarketTests
    {
        /// <summary>The count of the lots (offers, or orders with <paramref name="orders"/>) of an item and owner at the station.</summary>
        static int Lot(Player player, string itemName, bool orders, string owner = World.TradeAgent)
        {
            // Takes the world's lock, keeps only the lots of the given owner and adds up their
            // counts; with no such lot the sum is 0. The default owner is the trade agent, so the
            // player's own lots need the character name passed.
            lock (player.Server.World)
                return player.Server.World.Lots(StationTests.Pilot(player), itemName, orders).Where(l => l.CharacterName == owner).Sum(l => l.Count);
        }

        /// <summary>On a tab of the open market: the catalogue's node, then the item's list.</summary>
        static void OpenItem(Player player, string tab, string view, string node, string item)
        {
            player.Do("press markettabcontroller " + tab);
            // Pressing the node fills the item list; waiting for the item's slot button keeps the
            // press from reaching a list that is not filled yet.
            player.Do("press " + view + " " + node);
            player.WaitFor("SlotButton: \"" + item + "\"");
            player.Do("press " + view + " " + item);
        }

        static void OpenMarket(Player player)
        {
            player.Do("click fastpanel OpenUIByName Market");
            // The first catalogue node's button showing marks the market as open.
            player.WaitFor("SlotButton: \"Материалы\"");
        }

        /// <summary>The count panel: the price (if given), the count, then the total it must show (if given), sent.</summary>
        static void SendCount(Player player, int count, int price = 0, string total = null)
        {
            // The panel must be open before anything is typed into it.
            player.WaitFor("ItemCountUI (ItemCountPanelUI)");
            // With the default price of 0 the price field is left as the panel opened it.
            if (price > 0)
            {
                player.Do("type itemcount _priceInputField " + price);
                player.Do("click itemcount PriceTextUpdate");
            }
            player.Do("type itemcount _countInputField " + count);
            player.Do("click itemcount CountTextUpdate");
            if (total != null)
                player.WaitFor("_summaryPriceText: \"" + total + "\""); // the total follows the typed count (the slider's value-changed event)
            // When a total is given, Send goes out only after the panel has shown it, so the sent
            // count is the typed one.
            player.Do("click itemcount Send");
        }

        [Fact]
        public void Catalogue_ListsTheOffersAndTheOrdersOfAnItem()
        {
            using (var player = Player.Docked())
            {
                OpenMarket(player);
                OpenItem(player, "Galo-рынок", "marketgoods", "Материалы", "Iron");
                // The trade agent's offer at 20 credits, first in the list, shows the item's
                // offers are loaded.
                string offers = player.WaitFor("_listItemPrefab_0/_costText: \"20 кр.\"");
                Assert.Contains("_currentItemText: \"Iron\"", offers);
                player.Do("click marketgoods InfoButtonClick");
                player.WaitFor("Железо, материал для производства.");
                player.Do("click infopanel Close");
                player.Do("click marketgoods BackButtonClick");
                // Going back from the item returns to the catalogue's top level.
                player.WaitFor("_currentNodeText: \"Это верхний уровень каталога\"");

                OpenItem(player, "Заказы", "marketorders", "Полезные ископаемые", "Cupric Ore");
                // Orders have their own tab and view; the trade agent buys at 5.
                string orders = player.WaitFor("_listItemPrefab_0/_costText: \"5 кр.\"");
                Assert.Contains("MarketOrdersView", orders);
            }
        }

        [Fact]
        public void BuyFromAnOffer_TheItemsArriveInTheStorage_TheWalletPays()
        {
            using (var player = Player.Docked())
            {
                OpenMarket(player);
                OpenItem(player, "Galo-рынок", "marketgoods", "Материалы", "Iron");
                player.WaitFor("_costText: \"20 кр.\"");
                player.Do("press marketgoods _listItemPrefab_0/_thisItemButton");
                Assert.Contains("_priceText: \"20\"", player.WaitFor("Продавец: Торговый агент"));
                // 10 × 20 = 200 is the total the panel must show before sending.
                SendCount(player, 10, total: "200");

                // The wallet goes from 5000 − 200 to 4800, the storage gains 10 Iron, and the
                // agent's offer drops from 500 to 490.
                player.WaitFor("_walletText: \"4800\"");
                Assert.Equal(10, StationTests.Stock(player, "Iron"));
                Assert.Equal(490, Lot(player, "Iron", false));
            }
        }

        [Fact]
        public void SellIntoAnOrder_FromTheStorage_TheWalletIsPaid()
        {
            using (var player = Player.Docked())
            {
                OpenMarket(player);
                OpenItem(player, "Заказы", "marketorders", "Полезные ископаемые", "Ferrite Ore");
                player.WaitFor("_costText: \"5 кр.\"");
                player.Do("press marketorders _listItemPrefab_0/_thisItemButton");
                // Selling into an order shows the storage's count, 100 Ferrite Ore.
                player.WaitFor("Предметов у вас на складе: 100");
                SendCount(player, 40);

                // 40 × 5 = 200 is paid: the wallet goes from 5000 to 5200, the storage from 100 to
                // 60, and the agent's order from 1000 to 960.
                player.WaitFor("_walletText: \"5200\"");
                Assert.Equal(60, StationTests.Stock(player, "Ferrite Ore"));
                Assert.Equal(960, Lot(player, "Ferrite Ore", true));
            }
        }

        [Fact]
        public void PutAStorageItemUpForSale_ItShowsInMyGoodsAndInTheOffers()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Storage");
                player.WaitFor("SlotButton: \"Cupric Ore\"");
                player.Do("press storage Cupric Ore");
                player.Do("click storage ItemToMarket");
                // The sale starts from the storage's item panel rather than the market: count 30
                // at price 12.
                SendCount(player, 30, 12);
                // The Cupric Ore stack in storage drops from 100 to 70.
                player.WaitFor("_listItemPrefab_1/CountBackground: \"70\"");

                OpenMarket(player);
                player.Do("press markettabcontroller Мои товары");
                player.WaitFor("_countText: \"Количество ваших товаров: 1\"");
                OpenItem(player, "Galo-рынок", "marketgoods", "Полезные ископаемые", "Cupric Ore");
                player.WaitFor("_listItemPrefab_0/_costText: \"12 кр.\"");
                // The 30 are listed at the player's price of 12 and counted as the player's own
                // offer.
                Assert.Equal(30, Lot(player, "Cupric Ore", false, "Kira Nova"));
            }
        }

        [Fact]
        public void CreateABuyOrder_FromTheCatalogue_TheCreditsAreHeld()
        {
            using (var player = Player.Docked())
            {
                player.Do("click fastpanel OpenUIByName Market");
                player.Do("press markettabcontroller Мои заказы");
                player.WaitFor("Количество ваших заказов: 0");
                player.Do("click marketmyorders CreateNewOrderButtonClick");
                player.WaitFor("MarketCreateOrder (MarketCreateOrderTab)");
                player.Do("press marketcreateorder Полезные ископаемые");
                player.WaitFor("_currentNodeText: \"Полезные ископаемые\"");
                // Going up from the node and searching reaches the materials node through the find
                // list instead.
                player.Do("click marketcreateorder UpToParentLevel");
                player.Do("type marketcreateorder _marketFindInputField Мат");
                player.Do("click marketcreateorder Find");
                player.WaitFor("_findItemsList_1: \"Материалы\"");
                player.Do("press marketcreateorder Материалы");
                player.Do("press marketcreateorder Silicon");
                // 50 at 7 = 350 credits held from the wallet: 5000 becomes 4650.
                SendCount(player, 50, 7);

                player.Do("press markettabcontroller Мои заказы");
                string orders = player.WaitFor("Количество ваших заказов: 1");
                Assert.Contains("_costText: \"7 кр.\"", orders);
                Assert.Contains("_walletText: \"4650\"", orders);
                Assert.Equal(50, Lot(player, "Silicon", true, "Kira Nova"));
            }
        }

        [Fact]
        public void MyGoodsAndMyOrders_TakeGoodsBack_FillAnOrderFromTheStorage()
        {
            using (var player = Player.Docked(setUp: (world, pilot) =>
                   {
                       // Before the game starts, 30 Cupric Ore put up for sale leave 70 in
                       // storage, and the 50 Ferrite Ore order at 9 holds 450, leaving 4550 in the
                       // wallet.
                       world.PutUpForSale(pilot, new Market { ItemName = "Cupric Ore", Count = 30, Price = 12 });
                       world.CreateOrder(pilot, new Market { ItemName = "Ferrite Ore", Count = 50, Price = 9 });
                   }))
            {
                player.Do("click fastpanel OpenUIByName Market");
                player.Do("press markettabcontroller Мои товары");
                player.WaitFor("Количество ваших товаров: 1");
                player.Do("press marketmygoods _listItemPrefab_0/_thisItemButton");
                // Taking 10 back returns them to storage (70 + 10 = 80), and 20 stay on sale.
                SendCount(player, 10);

                player.Do("press markettabcontroller Мои заказы");
                player.WaitFor("Количество ваших заказов: 1");
                player.Do("press marketmyorders _listItemPrefab_0/_thisItemButton");
                // Filling the player's own order with 20 from storage pays 20 × 9 = 180, so 4550
                // becomes 4730. The order drops to 30, and the storage's Ferrite Ore stays at 100,
                // as the 20 sold are also the 20 bought.
                SendCount(player, 20);
                player.WaitFor("_walletText: \"4730\"");
                Assert.Equal(80, StationTests.Stock(player, "Cupric Ore"));
                Assert.Equal(20, Lot(player, "Cupric Ore", false, "Kira Nova"));
                Assert.Equal(30, Lot(player, "Ferrite Ore", true, "Kira Nova"));
                Assert.Equal(100, StationTests.Stock(player, "Ferrite Ore"));

                player.Do("click marketmyorders CreateNewOrderButtonClick");
                player.WaitFor("MarketCreateOrder (MarketCreateOrderTab)");
            }
        }

        [Fact]
        public void Refused_APurchaseAboveTheWallet_ASaleAboveTheStock_AnOrderOver100()
        {
            // A wallet of 100 is less than the 200 that 10 Iron at 20 would cost.
            using (var player = Player.Docked(setUp: (world, pilot) => pilot.Wallet = 100))
            {
                OpenMarket(player);
                OpenItem(player, "Galo-рынок", "marketgoods", "Материалы", "Iron");
                player.WaitFor("_costText: \"20 кр.\"");
                player.Do("press marketgoods _listItemPrefab_0/_thisItemButton");
                SendCount(player, 10);
                player.WaitFor("Недостаточно кредитов.");
                player.CloseAlert();
                // The refused purchase leaves no Iron in storage.
                Assert.Equal(0, StationTests.Stock(player, "Iron"));

                OpenItem(player, "Заказы", "marketorders", "Полезные ископаемые", "Ferrite Ore");
                player.WaitFor("_costText: \"5 кр.\"");
                player.Do("press marketorders _listItemPrefab_0/_thisItemButton");
                player.Do("type itemcount _countInputField 150");
                player.Do("click itemcount CountTextUpdate");
                player.WaitFor("slider _countSlider: 100 / 100"); // capped by the stock
                // Taking 70 straight out of the server's storage while the panel still allows 100
                // leaves 30, so the server refuses the sale and the agent's order stays at 1000.
                lock (player.Server.World)
                    World.Take(player.Server.World.Storage(StationTests.Pilot(player)), "Ferrite Ore", 70);
                player.Do("click itemcount Send");
                player.WaitFor("Недостаточно предметов на складе.");
                player.CloseAlert();
                Assert.Equal(1000, Lot(player, "Ferrite Ore", true));

                player.Do("press markettabcontroller Мои заказы");
                player.Do("click marketmyorders CreateNewOrderButtonClick");
                player.Do("press marketcreateorder Материалы");
                player.Do("press marketcreateorder Silicon");
                player.WaitFor("ItemCountUI (ItemCountPanelUI)");
                player.Do("type itemcount _priceInputField 1");
                player.Do("click itemcount PriceTextUpdate");
                player.Do("type itemcount _countInputField 150");
                player.Do("click itemcount CountTextUpdate");
                // The slider holds the count at 100 here as well.
                player.WaitFor("slider _countSlider: 100 / 100");
                player.Do("click itemcount Send");
                player.Do("press markettabcontroller Мои заказы");
                player.WaitFor("Количество ваших заказов: 1");
                // The order is created for 100 at price 1, holding all 100 credits, so the wallet
                // ends at 0.
                Assert.Equal(100, Lot(player, "Silicon", true, "Kira Nova"));
                Assert.Equal(0, StationTests.Pilot(player).Wallet);
            }
        }
    }
}
