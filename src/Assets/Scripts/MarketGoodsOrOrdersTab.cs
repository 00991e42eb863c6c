/*
 * Shows the market catalogue in one scrolling list and the market entries for a chosen item type
 * in another. A serialized flag makes it serve either the goods tab or the orders tab. UpdateTab
 * fills the hierarchy list with the child nodes of _currentNodeId, or with that node's items once
 * a level holds items. The ListUI callbacks SetHierarchyItemData and SetMarketItemData bind each
 * row by index to _currentLevel, NodeItems or _itemsForTab. Picking an item type asks the server
 * for its goods or orders, and picking an entry opens the count panel, whose callback sends a buy
 * or sell command. Update checks NeedUpdate every frame, so setting that flag is enough to redraw.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class MarketGoodsOrOrdersTab : TabUI
{
    #region Fields

    /// <summary>
    /// Reads and writes MainDataModel.MarketItems on the goods tab and MarketOrders on the orders
    /// tab, so one class serves both tabs.
    /// </summary>
    private List<Market> _itemsForTab
    {
        get { return _isGoodsTabNotOrders ? MainDataModel.MarketItems : MainDataModel.MarketOrders; }
        set { if (_isGoodsTabNotOrders) MainDataModel.MarketItems = value; else MainDataModel.MarketOrders = value; }
    }

    #region Data for list     

    [SerializeField]
    private ListUI _scrollHierarchyView = null;
    [SerializeField]
    private ListUI _scrollItemView = null;

    #endregion    

    #region Prefabs

    [SerializeField]
    private GameObject _listHierarchyItemPrefab = null;    
    [SerializeField]
    private GameObject _listItemPrefab = null;

    #endregion    
    
    [SerializeField]
    private Text _walletText = null;
    [SerializeField]
    private Text _currentNodeText = null;
    [SerializeField]
    private Text _currentItemText = null;

    [SerializeField]
    private Button _backButton = null;
    [SerializeField]
    private Button _helpButton = null;

    /// <summary>
    /// Chooses goods or orders for the tab type, the server commands, the price sign and the count
    /// panel mode.
    /// </summary>
    [SerializeField]
    private bool _isGoodsTabNotOrders = true;

    /// <summary>
    /// Node whose content is shown; null at the top level.
    /// </summary>
    private ItemHierarchy _currentNode = null;
    /// <summary>
    /// Child nodes of _currentNode; the hierarchy rows index into it when _itemsOnLevel is false.
    /// </summary>
    private List<ItemHierarchy> _currentLevel = new List<ItemHierarchy>();
    /// <summary>
    /// True when the hierarchy list shows the node's items instead of child nodes.
    /// SetHierarchyItemData reads it to pick the source of each row.
    /// </summary>
    private bool _itemsOnLevel = false;
    private int _currentNodeId = -1;
    private int _parentNodeId = -1;
    /// <summary>
    /// Set once an item type or entry is chosen. While it is true, UpdateTab only refreshes the
    /// entry list and the help button is shown.
    /// </summary>
    private bool _selectedTypeOfItem = false;
    private Item _currentItem = null;
    #endregion
    
    #region Override Methods

    public override FastUIType TabType { get { return _isGoodsTabNotOrders ? FastUIType.TabMarketItems : FastUIType.TabMarketOrders; } }

    public override bool IsDisabled
    {
        get
        {
            return MainController.GameState == GameStateEnum.GameOnSpace;
        }
    }


    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // OnEnable is called directly so its reference checks run at initialisation. A missing
        // reference disables the component, which stops its per-frame Update.
        OnEnable();
        // Only the hierarchy list gets a selection-style callback. Both lists call back with a row
        // index into the data last passed to Refresh.
        _scrollHierarchyView.Init(SetHierarchyItemData, true, _listHierarchyItemPrefab.gameObject, SetHierarchySelectedStyleAction);
        _scrollItemView.Init(SetMarketItemData, true, _listItemPrefab.gameObject);

        base.InitTab(tabTitleButton);
        NeedUpdate = true;
        UpdateTab();
    }

    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;

            // -1 marks the top level, where the back button is hidden.
            var atUpLevel = _currentNodeId == -1;
            _backButton.gameObject.SetActive(!atUpLevel);
            _helpButton.gameObject.SetActive(_selectedTypeOfItem);

            if (!_selectedTypeOfItem)
            {
                _currentItemText.text = "Откройте раздел и выберите тип товара.";
                // The top level has no current node. Below it, the node is looked up by Id and may
                // be null, which the heading reports with a not-found text.
                _currentNode = !atUpLevel ? MainController.MarketHierarchy.FirstOrDefault(item => item.Id == _currentNodeId) : null;
                _currentNodeText.text = atUpLevel ? "Это верхний уровень каталога" :
                                    _currentNode != null && !string.IsNullOrEmpty(_currentNode.NodeName)
                                        ? _currentNode.NodeName
                                        : "Информация не найдена";
                var currentLevel =
                    MainController.MarketHierarchy.Where(item => item.ParentId == _currentNodeId);
                if (currentLevel == null)
                {
                    Debug.LogError("Нет узлов. " + _parentNodeId);
                    return;
                }
                _currentLevel = currentLevel.ToList();
                // Items are shown only below the top level; a level with items lists them instead
                // of its child nodes.
                _itemsOnLevel = !atUpLevel && _currentNode.NodeItems != null && _currentNode.NodeItems.Count > 0;
                if (_itemsOnLevel)
                {
                    //упорядочить Skill
                    if (!atUpLevel && _currentNode.Group.Contains("Skills"))
                    {
                        // Skill items are sorted in place with MarketItemComparer, so the shared
                        // hierarchy data keeps the new order.
                        _currentNode.NodeItems.Sort(new MarketItemComparer());
                    }
                    _scrollHierarchyView.Refresh(_currentNode.NodeItems);
                }
                else
                {
                    _scrollHierarchyView.Refresh(_currentLevel);
                }
                // Entering a level empties the entry list, so entries of a previously picked item
                // are not left on screen.
                _scrollItemView.Refresh(new List<Market>());
            }
            else
            {
                // With an item type chosen, only the entries are refreshed, taken from the goods
                // or orders list for this tab.
                _scrollItemView.Refresh(_itemsForTab);
            }

            _walletText.text = MainDataModel.Wallet.ToString();
        }
    }

    #endregion

    #region Buttons action

    //кнопка вернуться назад
    public void BackButtonClick()
    {
        // Going back clears the item choice so the next UpdateTab rebuilds the hierarchy list. The
        // climb makes the stored parent current and looks up that node's own ParentId.
        _backButton.gameObject.SetActive(false);
        _selectedTypeOfItem = false;
        if (_currentNodeId != -1)
        {
            _currentNodeId = _parentNodeId;
            if (_parentNodeId != -1)
            {
                _parentNodeId =
                MainController.MarketHierarchy.FirstOrDefault(item => item.Id == _currentNodeId).ParentId;
            }
        }
        NeedUpdate = true;
        UpdateTab();
    }

    //кнопка-вопрос
    public void InfoButtonClick()
    {
        ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item, _currentItem.Name);
        // Uses _currentItem set by SelectNodeItem; the help button is visible only while
        // _selectedTypeOfItem is true.
        ViewGlobalController.InfoPanelView.SetActive(true);
    }

    #endregion
    
    #region UIBehaviour Functions

    private void OnEnable()
    {
        // Each missing serialized reference is logged and disables the component. Every check
        // still runs, so every missing reference is reported.
        if (!_walletText)
        {
            Debug.Log("_walletText is not set.");
            enabled = false;
        }
        if (!_backButton)
        {
            Debug.Log("_backButton is not set.");
            enabled = false;
        }
        if (!_currentNodeText)
        {
            Debug.Log("_currentNodeText is not set.");
            enabled = false;
        }
        if (!_scrollHierarchyView)
        {
            Debug.Log("_scrollHierarchyView is not set.");
            enabled = false;
        }
        if (!_listHierarchyItemPrefab)
        {
            Debug.Log("_listHierarchyItemPrefab is not set.");
            enabled = false;
        }
        if (!_listItemPrefab)
        {
            Debug.Log("_listItemPrefab is not set.");
            enabled = false;
        }
        if (!_scrollItemView)
        {
            Debug.Log("_scrollItemView is not set.");
            enabled = false;
        }
        if (!_currentItemText)
        {
            Debug.Log("_currentItemText is not set.");
            enabled = false;
        }
    }

    private void Update()
    {
        // Redraws on the frame after any code sets NeedUpdate.
        if (NeedUpdate)
        {
            UpdateTab();
        }
    }
    #endregion

    #region Methods for hierarchy & items   

    private static void SetMarketHierarchyIcon(string groupName, string imageName, Image image)
    {
        // Market groups are detected case-insensitively but matched case-sensitively in the
        // switch, and a market group not listed there loads no picture. Skill groups and the
        // SkillBook image use the SkillBook picture; any other group loads an equipment picture
        // named after the group.
        if (groupName.ToLower().Contains("market"))
        {
            switch (groupName)
            {
                case "#MarketShipNode":
                    SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, imageName, image);
                    break;
                case "#MarketEquipmentNode":
                case "#MarketSkillNode":
                    SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, imageName, image);
                    break;
                case "#MarketBaseSourceNode":
                    SpriteHelper.LoadPicture(SpriteTypeEnum.BaseSource, imageName, image);
                    break;
                case "#MarketMaterialNode":
                    SpriteHelper.LoadPicture(SpriteTypeEnum.Materials, imageName, image);
                    break;
                case "#MarketOtherGoodsNode":
                    SpriteHelper.LoadPicture(SpriteTypeEnum.OtherGoods, imageName, image);
                    break;
            }
        }
        else if (groupName.ToLower().Contains("skills") || imageName == "SkillBook")
        {
            SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "SkillBook", image);
        }
        else
        {
            SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, groupName, image);
        }
    }
    
    private void SetHierarchyItemData(int index, GameObject listUIItem)
    {
        // Binds one row from the index ListUI passes. That index points into NodeItems or
        // _currentLevel depending on _itemsOnLevel, so the data given to Refresh must match the
        // flag.
        ItemUI itemUI = listUIItem.GetComponentInChildren<ItemUI>();
        if (itemUI == null)
        {
            Debug.LogError("hierarchyItem not found");
            return;
        }

        itemUI.CountBackground.gameObject.SetActive(false);
        itemUI.CountText.gameObject.SetActive(false);

        if (_itemsOnLevel)
        {
            //получить предмет в item'e
            Item currentItem = _currentNode.NodeItems[index];
            SpriteHelper.SetItemIconForItem(currentItem.Group, currentItem.Name, itemUI.SlotButtonImage);
            // Skill items show a display name from TextHelper instead of the raw item name.
            if (_currentNode.Group == ItemGroupEnum.Skills.ToString())
            {
                itemUI.TitleText.text = TextHelper.GetSkillName(currentItem.Name);
            }
            else
            {
                itemUI.TitleText.text = currentItem.Name;
            }

            // Clicking an item row requests its market entries and marks that row as selected in
            // the list.
            itemUI.SlotButton.onClick.AddListener(() =>
                {
                    SelectNodeItem(index);
                    _scrollHierarchyView.SetSelected(index);
                });
        }
        else
        {
            SetMarketHierarchyIcon(_currentLevel[index].Group, _currentLevel[index].ImageName, itemUI.SlotButtonImage);
            itemUI.TitleText.text = _currentLevel[index].NodeName;
            itemUI.SlotButton.onClick.AddListener(() => SelectHierarchyItem(index));
        }
    }

    //событие для выбора узла
    private void SelectHierarchyItem(int index)
    {
        // The node is looked up again by the row's Id. The current level then becomes the parent,
        // and the redraw shows the new level.
        var currentNode = MainController.MarketHierarchy.FirstOrDefault(item => item.Id == _currentLevel[index].Id);
        if (currentNode == null)
        {
            Debug.LogError("Ошибка. Неверный узел. " + index);
            return;
        }
        _parentNodeId = _currentNodeId;
        _currentNodeId = currentNode.Id;
        NeedUpdate = true;
        UpdateTab();
    }

    private void SelectNodeItem(int index)
    {
        // Indexes the same NodeItems list the row was bound from.
        var currentItem = _currentNode.NodeItems[index];

        if (currentItem == null)
        {
            Debug.LogError("Ошибка. Неверный узел.");
            return;
        }

        // Remembering the item lets the help button open its info panel.
        _selectedTypeOfItem = true;
        _currentItem = currentItem;

        if (_currentNode.Group == ItemGroupEnum.Skills.ToString())
        {
            _currentItemText.text = TextHelper.GetSkillName(currentItem.Name);
        }
        else
        {
            _currentItemText.text = currentItem.Name;
        }

        // Asks the server for the item's goods or orders, sending a Market that holds only the
        // item name.
        MainController.AppServerClient.send(_isGoodsTabNotOrders ? CommandEnum.GaloMarketGetItemGoods : CommandEnum.GaloMarketGetItemOrders,
            new Market() { ItemName = currentItem.Name });
    }

    private void SetHierarchySelectedStyleAction(bool isSelected, GameObject listUIItem)
    {
        ItemUI itemUI = listUIItem.GetComponentInChildren<ItemUI>();
        if (itemUI == null)
        {
            Debug.LogError("hierarchyItem not found");
            return;
        }

        // The selection style only changes the row background.
        itemUI.SetBackgroundColor(isSelected);
    }

    #endregion

    #region Methods for market item   

    private void SetMarketItemData(int index, GameObject listUIItem)
    {
        MarketItemUI marketItemUI = listUIItem.GetComponentInChildren<MarketItemUI>();
        if (marketItemUI == null)
        {
            Debug.LogError("marketItem not found");
            return;
        }

        // Rows index _itemsForTab, the list given to Refresh once an item type is chosen.
        Market marketItem = _itemsForTab[index];
        string planetName= string.Empty;
        string marketItemName = string.Empty;

        // Needs _currentNode to be set; skill entries use the same display name as the hierarchy
        // row.
        if (_currentNode.Group == ItemGroupEnum.Skills.ToString())
        {
            marketItemName = TextHelper.GetSkillName(marketItem.ItemName);
        }
        else
        {
            marketItemName = marketItem.ItemName;
        }

        // Prices on the orders tab are passed negated, so a price of 50 shows as 50 on the goods
        // tab and -50 on the orders tab. The planet name is passed empty.
        marketItemUI.InitItem(() => SelectItem(index), marketItemName, marketItem.Price * (_isGoodsTabNotOrders ? 1 : -1), planetName);
    }
    
    private void SelectItem(int index)
    {
        Market item = _itemsForTab[index];
        if (item == null)
        {
            Debug.LogError("current item not found.");
            return;
        }
        
        // Marks that a choice was made, then opens the count panel for the entry.
        _selectedTypeOfItem = true;
        ItemOrderSelected(index);
    }

    //открываем новую вкладку для выбора количества
    private void ItemOrderSelected(int index)
    {
        Market itemForOrder = _itemsForTab[index];

        ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitMarketPanel(SendBuyOrder, itemForOrder, _isGoodsTabNotOrders ? ItemCountPanelUI.CountPanelState.FromMarket : ItemCountPanelUI.CountPanelState.FromStorageForOrder, _isGoodsTabNotOrders ? MainDataModel.Wallet : GetItemCountForOrder(itemForOrder.ItemName, MainDataModel.CurrentCharacter.SystemID, MainDataModel.CurrentCharacter.InstanceID));
        // On the goods tab the panel receives the wallet; on the orders tab it receives the count
        // of that item in the current station storage. In each case the mode matches buying or
        // selling.
        ViewGlobalController.ItemCountView.SetActive(true);
    }

    private void SendBuyOrder(Market itemForSend)
    {
        // Called back by the count panel with the entry: the goods tab sends a buy command, the
        // orders tab a sell command.
        MainController.AppServerClient.send(_isGoodsTabNotOrders ? CommandEnum.GaloMarketBuyItemFromMarket : CommandEnum.GaloMarketSaleItemToMarket, itemForSend);
    }

    #endregion

    #region Logic & Utility

    private int GetItemCountForOrder(string itemName, int systemId, int instanceId)
    {
        // ItemOrderSelected passes the current character's own ids, so the station storage branch
        // is taken; a missing storage entry counts as 0. Any other station logs a message and
        // returns 0.
        if (MainDataModel.CurrentCharacter.SystemID == systemId && MainDataModel.CurrentCharacter.InstanceID == instanceId)
        {
            var storageItem = MainDataModel.CurrentStationStorage.FirstOrDefault(item => item.ItemName == itemName);

            return storageItem == null ? 0 : storageItem.Count;
        }
        else
        {
            Debug.Log("Другая станция не обработана.");
            return 0;
        }
    }

    #endregion
}
