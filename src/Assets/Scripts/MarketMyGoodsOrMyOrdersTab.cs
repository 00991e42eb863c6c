/*
 * Shows the character's own market goods or own orders in one scrolling list, with the mode fixed
 * by the serialized _isMyGoodsTabNotMyOrders flag. InitTab checks the inspector references, binds
 * the list to SetMarketItemData and sends the matching server request. UpdateTab redraws the list,
 * wallet and count from MainDataModel when NeedUpdate is raised. Clicking a row opens the shared
 * item count panel, whose confirm callback SendBuyOrder sends a command chosen by the same flag.
 * The flag also selects which MainDataModel list _itemsForTab reads and writes, so row indexes
 * refer to that list.
 */
using System;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Управляет состояниями для окна рынка "Мои товары или Мои заказы".
/// </summary>
internal class MarketMyGoodsOrMyOrdersTab : TabUI
{
    /// <summary>
    /// Recycled list view; its rows are filled by SetMarketItemData through the callback passed in
    /// InitTab.
    /// </summary>
    [SerializeField] private ListUI _scrollItemView;

    [SerializeField] private GameObject _listItemPrefab;

    [SerializeField] private Text _walletText;

    [SerializeField] private Text _countText;

    [SerializeField] private Button _createNewOrderButton;

    /// <summary>
    /// Состояние вкладки.
    /// </summary>
    [SerializeField]
    private bool _isMyGoodsTabNotMyOrders = true;

    /// <summary>
    /// Находимся ли мы на уровне раскрытия полной информации.
    /// </summary>
    private bool _itemsOnLevel;

    /// <summary>
    /// Выбрана ли строка в списке верхнего уровня.
    /// </summary>
    private bool _selectedTypeOfItem;

    /// <summary>
    /// Выбранный предмет
    /// </summary>
    private Item _currentItem;

    /// <summary>
    /// Текущий раздел.
    /// </summary>
    private int _currentNodeId = -1;

    /// <summary>
    /// Родительский раздел.
    /// </summary>
    private int _parentNodeId = -1;

    /// <summary>
    /// Список ордеров/предметов для вкладки.
    /// </summary>
    private System.Collections.Generic.List<Market> _itemsForTab
    {
        // Reads the shared list that belongs to the current mode, so the view, the row filler and
        // the click handler all index the same collection.
        get
        {
            return this._isMyGoodsTabNotMyOrders
                ? MainDataModel.MarketCharacterGoods
                : MainDataModel.MarketCharacterOrders;
        }

        set
        {
            if (this._isMyGoodsTabNotMyOrders)
            {
                MainDataModel.MarketCharacterGoods = value;
            }
            else
            {
                MainDataModel.MarketCharacterOrders = value;
            }
        }
    }

    /// <summary>
    /// Нажатие кнопки создания нового заказа.
    /// </summary>
    public void CreateNewOrderButtonClick()
    {
        var marketTabs = (TabControllerUI)ViewGlobalController.MarketTabControllerView;
        // List.FindIndex gives the position of the first MarketCreateOrderTab in the controller's
        // tab list, or -1 if there is none.
        marketTabs.SetActiveTabByIndex(marketTabs.TabContentList.FindIndex(tab => tab is MarketCreateOrderTab));
    }

    /// <summary>
    /// Получение информации с сервера.
    /// </summary>
    internal void GetMyGoodsOrMyOrders()
    {
        // Only sends the request with an empty payload; nothing is redrawn here.
        MainController.AppServerClient.send(
            this._isMyGoodsTabNotMyOrders ? CommandEnum.GetMyGoods : CommandEnum.GetMyOrders,
            string.Empty);
    }

    /// <summary>
    /// Тип UI вкладки.
    /// </summary>
    public override FastUIType TabType
    {
        get { return this._isMyGoodsTabNotMyOrders ? FastUIType.MyGoods : FastUIType.MyOrders; }
    }

    /// <summary>
    /// Вкладка заблокирована для показа?
    /// </summary>
    public override bool IsDisabled
    {
        get { return MainController.GameState == GameStateEnum.GameOnSpace; }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // Runs the reference checks directly, so a missing reference disables the component before
        // the list is bound.
        this.OnEnable();

        // Binds the row callback and prefab; this has to happen before UpdateTab calls Refresh.
        this._scrollItemView.Init(this.SetMarketItemData, true, this._listItemPrefab.gameObject);

        base.InitTab(tabTitleButton);

        // The server request goes out last, after the tab has been set up.
        this.GetMyGoodsOrMyOrders();
    }

    public override void UpdateTab()
    {
        if (this.NeedUpdate)
        {
            this.NeedUpdate = false;

            // Refresh gets the list for the current mode, and its Count is reused below for the
            // summary line.
            this._scrollItemView.Refresh(this._itemsForTab);

            this._walletText.text = MainDataModel.Wallet.ToString();
            // The wording follows the mode, e.g. three goods give "Количество ваших товаров: 3".
            this._countText.text = (this._isMyGoodsTabNotMyOrders
                                       ? "Количество ваших товаров: "
                                       : "Количество ваших заказов: ") + this._itemsForTab.Count;
        }
    }

    private void OnEnable()
    {
        if (!this._walletText)
        {
            Debug.Log("_walletText is not set.");
            this.enabled = false;
        }

        if (!this._countText)
        {
            Debug.Log("_countText is not set.");
            this.enabled = false;
        }

        if (!this._listItemPrefab)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }

        if (!this._scrollItemView)
        {
            Debug.Log("_scrollItemView is not set.");
            this.enabled = false;
        }

        // The create-order button is required only on the orders tab, so its absence disables the
        // component there and is ignored on the goods tab.
        if (!this._isMyGoodsTabNotMyOrders && !this._createNewOrderButton)
        {
            Debug.Log("_createNewOrderButton is not set.");
            this.enabled = false;
        }
    }

    /// <summary>
    /// Polls NeedUpdate every frame, so data that arrives while the tab is open is drawn without
    /// another call.
    /// </summary>
    private void Update()
    {
        if (this.NeedUpdate)
        {
            this.UpdateTab();
        }
    }

    private void SetMarketItemData(int index, GameObject listUIItem)
    {
        var marketItem = listUIItem.GetComponentInChildren<MarketItemUI>();
        if (marketItem == null)
        {
            Debug.LogError("marketItem not found");
            return;
        }

        var item = this._itemsForTab[index];
        var imageName = string.Empty;
        var name = string.Empty;
        // Names containing the Skills group name get a display name from TextHelper.GetSkillName;
        // other names are shown as they are.
        if (item.ItemName.Contains(ItemGroupEnum.Skills.ToString()))
        {
            name = TextHelper.GetSkillName(item.ItemName);
        }
        else
        {
            name = item.ItemName;
        }

        // The price is negated on the orders tab, e.g. a price of 50 shows as -50; each row's
        // click is bound to that row's index.
        marketItem.InitItem(() => { this.SelectItem(index); }, name, item.Price * (this._isMyGoodsTabNotMyOrders ? 1 : -1), imageName);
    }

    private void SelectItem(int index)
    {
        this.ItemOrderSelected(index);
    }

    private void ItemOrderSelected(int index)
    {
        // The goods tab opens the panel in FromMarket state, limited by the wallet. The orders tab
        // opens it in FromStorageForOrder state, limited by the stored count of the item at the
        // character's current station.
        var item = this._itemsForTab[index];

        ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitMarketPanel(this.SendBuyOrder, item, this._isMyGoodsTabNotMyOrders ? ItemCountPanelUI.CountPanelState.FromMarket : ItemCountPanelUI.CountPanelState.FromStorageForOrder, this._isMyGoodsTabNotMyOrders ? MainDataModel.Wallet : this.GetItemCountForOrder(item.ItemName, MainDataModel.CurrentCharacter.SystemID, MainDataModel.CurrentCharacter.InstanceID));

        ViewGlobalController.ItemCountView.SetActive(true);
    }

    /// <summary>
    /// Callback from the count panel: the goods tab sends CreateSellOrder and the orders tab sends
    /// BuyItemToOrder, each with the market entry the panel returns.
    /// </summary>
    private void SendBuyOrder(Market itemForSend)
    {
        MainController.AppServerClient.send(
            this._isMyGoodsTabNotMyOrders ? CommandEnum.CreateSellOrder : CommandEnum.BuyItemToOrder,
            itemForSend);
    }

    /// <summary>
    /// Counts only items in the current station's storage. Any other station is logged and yields
    /// 0, as does a name that is not in storage.
    /// </summary>
    private int GetItemCountForOrder(string itemName, int systemId, int instanceId)
    {
        if (MainDataModel.CurrentCharacter.SystemID == systemId
            && MainDataModel.CurrentCharacter.InstanceID == instanceId)
        {
            // FirstOrDefault takes the first entry with that exact name, so duplicate entries are
            // not summed.
            var item = MainDataModel.CurrentStationStorage.FirstOrDefault(i => i.ItemName == itemName);
            if (item != null)
            {
                return item.Count;
            }

            return 0;
        }

        Debug.Log("Другая станция не обработана.");
        return 0;
    }
}
