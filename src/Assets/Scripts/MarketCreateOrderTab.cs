/*
 * Lets the player browse the market catalogue tree and pick an item to create a buy order for.
 * There are two views. The search field (Find) lists up to three catalogue nodes whose names
 * contain the typed text. The hierarchy view is rebuilt by UpdateMarketUI from
 * MainController.MarketHierarchy for the node in _currentNodeId, drawing that node's own items
 * first and its child nodes below them. Clicking a child node or a search result moves
 * _currentNodeId and redraws through UpdateTab; clicking an item builds a Market order and opens
 * the shared count panel with SendOrderForCreate as its callback. The static MarketState decides
 * which view is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class MarketCreateOrderTab : TabUI
{
    #region Fields

    /// <summary>
    /// Search slots: index 0 is shown whenever a search of three or more characters runs, and
    /// indices 1 to 3 hold the first three matching nodes. UpdateTab and Find index all four, so
    /// the list needs at least four entries.
    /// </summary>
    [SerializeField]
    private List<GameObject> _findItemsList = null;

    [SerializeField]
    private GameObject _itemPrefab = null;
    [SerializeField]
    private GameObject _hierarchyForm = null;
    [SerializeField]
    private InputField _marketFindInputField = null;
    [SerializeField]
    private Button _upToParentLevelButton = null;

    [SerializeField]
    private Button _marketFindButton = null;
    [SerializeField]
    private Text _currentNodeText = null;

    [SerializeField]
    private Scrollbar _hierarchyFormScroll = null;

    /// <summary>
    /// Cached in InitTab; UpdateMarketUI grows the form's height, or resets it, to fit the rows it
    /// draws.
    /// </summary>
    private RectTransform _hierarchyFormRect;

    #region Data for node creation

    private List<GameObject> _itemsUIList = new List<GameObject>();
    /// <summary>
    /// Holds every object instantiated for the current level, items first and then child nodes.
    /// ClearMarketUI destroys them all, and row placement reads the previous entry's position from
    /// this list.
    /// </summary>
    private List<GameObject> _hierarchyItemsUIList = new List<GameObject>();
    /// <summary>
    /// The node being shown. -1 is the catalogue's top level, whose children are the nodes with
    /// ParentId -1.
    /// </summary>
    private int _currentNodeId = -1;
    /// <summary>
    /// Parent of _currentNodeId, used by UpToParentLevel to climb one level.
    /// </summary>
    private int _parentNodeId = -1;
    private const int ItemsOnRowCount = 4;

    private const float RowDelta = 135f;
    private const float ColumnDelta = 120f;
    /// <summary>
    /// Form height recorded in InitTab; the form is never set below it.
    /// </summary>
    private float _hierarchyFormStartHeight;

    #endregion

    /// <summary>
    /// Static, so the view mode is shared by every instance and is kept between openings of the
    /// tab.
    /// </summary>
    internal static MarketStateEnum MarketState = MarketStateEnum.Hierarchy;
    public static string NotificationText = string.Empty;
    #endregion

    /// <summary>
    /// Backed by the order list in MainDataModel; this tab only replaces it with an empty list when
    /// an item or a search result is chosen.
    /// </summary>
    private List<Market> ItemForTab
    {
        get { return MainDataModel.MarketOrders; }
        set { MainDataModel.MarketOrders = value; }
    }

    #region Override Methods

    public override FastUIType TabType
    {
        get
        {
            return FastUIType.Empty;
        }
    }

    public override bool IsDisabled
    {
        get
        {
            return MainController.GameState == GameStateEnum.GameOnSpace;
        }
    }


    public override void InitTab(TabTitleButton tabTitleButton)
    {
        base.InitTab(tabTitleButton);
        // The rect and start height must be cached before the first UpdateTab, because
        // UpdateMarketUI sizes the form from them.
        _hierarchyFormRect = _hierarchyForm.GetComponent<RectTransform>();
        _hierarchyFormStartHeight = _hierarchyFormRect.sizeDelta.y;
        NeedUpdate = true;
        UpdateTab();
    }

    public override void UpdateTab()
    {
        // Redraws only when a caller has set NeedUpdate, and clears the flag first so that one
        // request causes one rebuild.
        if (NeedUpdate)
        {
            NeedUpdate = false;
            _marketFindButton.gameObject.SetActive(MarketState == MarketStateEnum.FoundedItems);
            // Old icons are destroyed in every state, so switching to search leaves no hierarchy
            // rows behind.
            ClearMarketUI();
            // The hierarchy form is hidden while a search is typed or its results are listed, so
            // only one view shows at a time.
            _hierarchyForm.gameObject.SetActive(MarketState != MarketStateEnum.Find &&
                                                    MarketState != MarketStateEnum.FoundedItems);
            if (MarketState != MarketStateEnum.Find && MarketState != MarketStateEnum.FoundedItems)
            {
                // Back in hierarchy mode the search slots are hidden before the level is redrawn.
                _findItemsList[0].gameObject.SetActive(false);
                _findItemsList[1].gameObject.SetActive(false);
                _findItemsList[2].gameObject.SetActive(false);
                _findItemsList[3].gameObject.SetActive(false);
                UpdateMarketUI();
            }
        }
    }

    #endregion

    #region Buttons' action

    //кнопка вернуться назад
    public void UpToParentLevel()
    {
        // Hides the back button at once; UpdateMarketUI shows it again unless the new level is the
        // top (-1). Climbing goes one step: the current node becomes the stored parent, and the
        // new parent is looked up from that node's ParentId.
        _upToParentLevelButton.gameObject.SetActive(false);
        if (_currentNodeId != -1)
        {
            _currentNodeId = _parentNodeId;
            if (_parentNodeId != -1)
            {
                _parentNodeId =
                    MainController.MarketHierarchy.FirstOrDefault(item => item.Id == _currentNodeId).ParentId;
            }
        }
        // Clears and redraws directly rather than through NeedUpdate, leaving MarketState as it
        // is.
        ClearMarketUI();
        UpdateMarketUI();
    }

    public void ResetFind()
    {
        // Emptying the field makes Find switch back to the hierarchy view.
        _marketFindInputField.text = string.Empty;
        Find();
    }

    #endregion

    #region Methods for hierarchy & items

    public void Find()
    {
        _findItemsList[0].gameObject.SetActive(false);
        // Empty text returns to the hierarchy, and one or two characters enter Find state with no
        // results shown. Three or more run the search: for example "sh" lists nothing, while "shi"
        // lists matches.
        if (string.IsNullOrEmpty(_marketFindInputField.text))
        {
            MarketState =MarketStateEnum.Hierarchy;
        }
        else if (_marketFindInputField.text.Length < 3)
        {
            MarketState = MarketStateEnum.Find;
        }
        else
        {
            _findItemsList[0].gameObject.SetActive(true);
            MarketState = MarketStateEnum.FoundedItems;
            // Case-insensitive substring match on NodeName, in hierarchy order, keeping at most
            // the first three nodes.
            var founded = MainController.MarketHierarchy
                .Where(item => item.NodeName.ToLower().Contains(_marketFindInputField.text.ToLower()))
                .Take(3).ToList();
            if (founded != null && founded.Count > 0)
            {
                // Each filled slot has its listeners replaced rather than added, so a repeated
                // search does not stack clicks. Each lambda captures the founded list, so a slot
                // opens the node it shows.
                _findItemsList[1].gameObject.SetActive(true);
                _findItemsList[1].GetComponentInChildren<Text>().text = founded[0].NodeName;
                _findItemsList[1].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                _findItemsList[1].GetComponentInChildren<Button>().onClick
                    .AddListener(() => FindItemButtonClick(founded[0].Id, founded[0].ParentId));
                // Slots beyond the match count are hidden; for example, with two matches slot 3 is
                // turned off.
                if (founded.Count > 1)
                {
                    _findItemsList[2].gameObject.SetActive(true);
                    _findItemsList[2].GetComponentInChildren<Text>().text = founded[1].NodeName;
                    _findItemsList[2].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                    _findItemsList[2].GetComponentInChildren<Button>().onClick
                        .AddListener(() => FindItemButtonClick(founded[1].Id, founded[1].ParentId));
                }
                else
                {
                    _findItemsList[2].gameObject.SetActive(false);
                }
                if (founded.Count > 2)
                {
                    _findItemsList[3].gameObject.SetActive(true);
                    _findItemsList[3].GetComponentInChildren<Text>().text = founded[2].NodeName;
                    _findItemsList[3].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                    _findItemsList[3].GetComponentInChildren<Button>().onClick
                        .AddListener(() => FindItemButtonClick(founded[2].Id, founded[2].ParentId));
                }
                else
                {
                    _findItemsList[3].gameObject.SetActive(false);
                }
            }
            else
            {
                _findItemsList[1].gameObject.SetActive(false);
                _findItemsList[2].gameObject.SetActive(false);
                _findItemsList[3].gameObject.SetActive(false);
            }
        }
        _marketFindButton.gameObject.SetActive(MarketState == MarketStateEnum.FoundedItems);
        // Forces a redraw so the hierarchy form is hidden or shown for the new state.
        NeedUpdate = true;
        UpdateTab();
    }
    //очистка icon'ок
    private void ClearMarketUI()
    {
        // Destroys from the front until the list is empty, so the list and the scene are emptied
        // together.
        while (_hierarchyItemsUIList.Count > 0)
        {
            Destroy(_hierarchyItemsUIList[0]);
            _hierarchyItemsUIList.Remove(_hierarchyItemsUIList[0]);
        }
    }

    //отрисовка иконок маркетной иерархии
    private void UpdateMarketUI()
    {
        // The back button is shown on any level below the top. Its state is read back to reserve
        // 80 units at the top of the form.
        _upToParentLevelButton.gameObject.SetActive(_currentNodeId != -1);

        var isParentButtonActive = _upToParentLevelButton.gameObject.activeSelf;
        var currentNode = _currentNodeId != -1 ? MainController.MarketHierarchy.FirstOrDefault(item => item.Id == _currentNodeId) : null;
        // The heading shows a fixed top-level text at -1, the node name when the node is found
        // with a non-empty name, and a not-found text otherwise.
        _currentNodeText.text = _currentNodeId == -1 ? "Это верхний уровень каталога" :
            currentNode != null && !string.IsNullOrEmpty(currentNode.NodeName)
                ? currentNode.NodeName
                : "Информация не найдена";
        // Children are the nodes whose ParentId equals the current id, so at -1 this yields the
        // root nodes.
        var currentLevel =
            MainController.MarketHierarchy.Where(item => item.ParentId == _currentNodeId);
        if (currentLevel == null)
        {
            Debug.LogError("Нет узлов. " + _parentNodeId);
            return;
        }

        var currentNodes = currentLevel.ToList();
        // Items are drawn only below the top level, and only when the current node has a non-empty
        // NodeItems list.
        var isItemsInHierarchy = _currentNodeId != -1
                                 && currentNode.NodeItems != null
                                 && currentNode.NodeItems.Count > 0;
        // Each row takes 100 units and the back button 80. When their total exceeds the start
        // height, the form grows by that total plus 100 and the scroll is set to 1. Example: 3
        // nodes, the back button and 2 items give 300 + 80 + 200 = 580, so with a start height of
        // 500 the form becomes 680.
        if (currentNodes.Count * 100 + (isParentButtonActive ? 80 : 0)  + (isItemsInHierarchy ? currentNode.NodeItems.Count * 100 : 0) > _hierarchyFormStartHeight)
        {
            _hierarchyFormRect.sizeDelta = new Vector2(_hierarchyFormRect.sizeDelta.x,
                currentNodes.Count*100 + 100 + (isParentButtonActive ? 80 : 0) + (isItemsInHierarchy ? currentNode.NodeItems.Count*100 : 0));
            _hierarchyFormScroll.value = 1f;
        }
        else
        {
            _hierarchyFormRect.sizeDelta = new Vector2(_hierarchyFormRect.sizeDelta.x,
                _hierarchyFormStartHeight);
            // Content that fits keeps the start height, and the form is moved back to its local
            // origin.
            _hierarchyForm.transform.localPosition = Vector2.zero;
        }
        if (isParentButtonActive)
        {
            // Positions are relative to the form's centre, so half the height minus 50 is the top
            // row; with a height of 680 that is y = 290.
            _upToParentLevelButton.transform.localPosition =
                new Vector2(-9, -50 + _hierarchyFormRect.sizeDelta.y / 2);
        }
        if (isItemsInHierarchy)
        {
            for (int i = 0; i < currentNode.NodeItems.Count; i++)
            {
                var newItem = Instantiate(_itemPrefab);
                newItem.transform.SetParent(_hierarchyForm.transform, true);
                // The object's name carries the item name, which ItemSelected matches against
                // NodeItems; with duplicate names the first match is used.
                newItem.name = currentNode.NodeItems[i].Name;
                // The first item sits below the back button's 80 units (290 - 80 = 210 in the 680
                // example), and each next one 100 units lower. Indexing by i - 1 works because
                // ClearMarketUI emptied the list first.
                newItem.transform.localPosition = new Vector2(-9,
                i > 0
                    ? _hierarchyItemsUIList[i - 1].transform.localPosition.y - 100f
                    : -50 + _hierarchyFormRect.sizeDelta.y / 2 - (isParentButtonActive ? 80 : 0));
                _hierarchyItemsUIList.Add(newItem);

                //получение иконки предмета
                var newItemButton = newItem.GetComponentInChildren<Button>();
                ItemUI itemUI = newItem.GetComponent<ItemUI>();
                itemUI.CountBackground.gameObject.SetActive(false);
                itemUI.CountText.gameObject.SetActive(false);
                // The level text is shown only for items with ItemEquipment, and it shows that
                // equipment's Size.
                itemUI.EquipmentLevelText.gameObject.SetActive(currentNode.NodeItems[i].ItemEquipment != null);
                if (currentNode.NodeItems[i].ItemEquipment != null)
                {
                    itemUI.EquipmentLevelText.text = currentNode.NodeItems[i].ItemEquipment.Size.ToString();
                }
                newItemButton.GetComponentInChildren<Text>().text = currentNode.NodeItems[i].Name;
                SpriteHelper.SetItemIconForItem(currentNode.NodeItems[i].Group, currentNode.NodeItems[i].Name, newItemButton.image);
                // The closure captures this iteration's newItem, so each button passes its own
                // object.
                newItemButton.onClick.AddListener(() => ItemSelected(newItem));
            }
        }
        for (int i = 0; i < currentNodes.Count; i++)
        {
            var newNodeItem = Instantiate(_itemPrefab);
            newNodeItem.transform.SetParent(_hierarchyForm.transform, true);
            // The node Id is stored as the object name; NodeSelected finds the node by comparing
            // that name with Id.ToString().
            newNodeItem.name = currentNodes[i].Id.ToString();
            var newNodeButton = newNodeItem.GetComponentInChildren<Button>();
            newNodeButton.GetComponentInChildren<Text>().text = currentNodes[i].NodeName;
            newNodeButton.onClick.AddListener(() => NodeSelected(newNodeItem));
            ItemUI nodeItemUI = newNodeItem.GetComponent<ItemUI>();
            nodeItemUI.CountBackground.gameObject.SetActive(false);
            nodeItemUI.CountText.gameObject.SetActive(false);
            nodeItemUI.SlotLevel.gameObject.SetActive(false);
            Image nodeImage = newNodeItem.GetComponentInChildren<Image>();
            if (nodeImage != null)
            {
            }
            _hierarchyItemsUIList.Add(newNodeItem);
            // The entry is added before it is placed, so Count - 2 is the row drawn just before
            // it. Child nodes thus continue 100 units below the last item, or start at the top row
            // when the level has no items.
            newNodeItem.transform.localPosition = new Vector2(-9, _hierarchyItemsUIList.Count > 1
                ? _hierarchyItemsUIList[_hierarchyItemsUIList.Count - 2].transform.localPosition.y - 100f
                : -50 + _hierarchyFormRect.sizeDelta.y / 2 - (isParentButtonActive ? 80 : 0));
        }
    }
    //событие для выбора узла
    private void NodeSelected(GameObject nodeUI)
    {
        // Looks up the node by the Id string kept in the object's name; an unmatched name logs an
        // error and leaves the level unchanged.
        var currentNode = MainController.MarketHierarchy.FirstOrDefault(item => item.Id.ToString() == nodeUI.name);
        if (currentNode == null)
        {
            Debug.LogError("Ошибка. Неверный узел. " + nodeUI.name);
            return;
        }
        // The level being left becomes the parent, then UpdateTab draws the chosen node's items
        // and children.
        _parentNodeId = _currentNodeId;
        _currentNodeId = currentNode.Id;
        NeedUpdate = true;
        UpdateTab();
    }

    //событие для выбора предмета
    private void ItemSelected(GameObject itemUI)
    {
        ItemForTab = new List<Market>();

        //найти выбранный Item
        var currentNode = MainController.MarketHierarchy.FirstOrDefault(item => item.Id == _currentNodeId);
        // A missing node, or one with no items, logs an error and stops before any order is built.
        if (currentNode == null || currentNode.NodeItems == null || currentNode.NodeItems.Count == 0)
        {
            Debug.LogError("Ошибка. Неверный узел. " + itemUI.name);
            return;
        }
        // Matches by name, because the clicked object was named after its item.
        var currentItem = currentNode.NodeItems.FirstOrDefault(item => item.Name == itemUI.name);
        if (currentItem == null)
        {
            Debug.LogError("Ошибка. Неверный узел. " + itemUI.name);
            return;
        }

        // Формируем запрос на покупку предмета.
        Market newItemOrder = new Market()
        {
            CharacterName = MainDataModel.CurrentCharacter.Name,
            InstanceID = MainDataModel.CurrentCharacter.InstanceID,
            SystemID = MainDataModel.CurrentCharacter.SystemID,
            ItemName = currentItem.Name
        };

        ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitMarketPanel(SendOrderForCreate, newItemOrder, ItemCountPanelUI.CountPanelState.CreateNewOrder, MainDataModel.Wallet);
        // The count panel is shown after being initialised with SendOrderForCreate as its
        // callback, an order holding the character's name, instance, system and item name, and the
        // wallet value.
        ViewGlobalController.ItemCountView.SetActive(true);
    }

    private void FindItemButtonClick(int id, int parentId)
    {
        // Jumps straight to a search result's node and takes its stored ParentId as the parent, so
        // the back button climbs correctly. The search field is then cleared and the hierarchy
        // redrawn.
        _currentNodeId = id;
        _parentNodeId = parentId;
        //отрисовываем heirarchy
        MarketState = MarketStateEnum.Hierarchy;
        ItemForTab = new List<Market>();
        _marketFindInputField.text = String.Empty;
        NeedUpdate = true;
        UpdateTab();
    }

    #endregion

    #region Logic & Utility

    private void SendOrderForCreate(Market orderForSend)
    {
        // Sends the order to the application server under the create-order command; nothing here
        // waits for a reply.
        MainController.AppServerClient.send(CommandEnum.GaloMarketCreateOrder, orderForSend);
    }

    #endregion
}
