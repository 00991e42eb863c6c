/*
 * Implements a tab that browses the production-scheme catalogue as a tree, searches it by node
 * name, and shows the components a selected scheme needs. Navigation state lives in _currentNodeId
 * and _parentNodeId, with -1 meaning the top level, and in the static MarketState. The usual path
 * is: a change sets NeedUpdate, then UpdateTab runs ClearUI and UpdateUI, which rebuild the list
 * from MainController.SchemesHierarchy. Clicking a node moves one level down through NodeSelected,
 * and clicking an item fills the scheme panel through ItemSelected. From the selected scheme the
 * user can open item info, switch to the production tab, or pick a scheme from station storage to
 * send to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SqlAdapter;

/// <summary>
/// Вкладка каталога или чертежей.
/// </summary>
internal class SchemesTab : TabUI
{
    #region Public properties

    /// <summary>
    /// Static, so every instance of this tab shares it; Hierarchy shows the tree, Find means the
    /// query is too short to run, and FoundedItems shows up to three matches while the tree is
    /// hidden.
    /// </summary>
    internal static MarketStateEnum MarketState = MarketStateEnum.Hierarchy;
    /// <summary>
    /// Сообщение об успешной загрузке чертежей.
    /// </summary>
    public static string NotificationText = string.Empty;

    #endregion

    #region SerializeField

    /// <summary>
    /// Набор чекбоксов для сортировки.
    /// </summary>
    [SerializeField]
    private List<GameObject> _findItemsList;

    /// <summary>
    /// UI объект предмета.
    /// </summary>
    [SerializeField]
    private GameObject _itemPrefab;

    /// <summary>
    /// Панель содержащая список объектов иерархии.
    /// </summary>
    [SerializeField]
    private GameObject _hierarchyForm;

    /// <summary>
    /// UI поля ввода для поиска.
    /// </summary>
    [SerializeField]
    private InputField _marketFindInputField;

    /// <summary>
    /// UI кнопки возврата наверх иерархии.
    /// </summary>
    [SerializeField]
    private Button _upToParentLevelButton;

    /// <summary>
    /// Кнопка поиска.
    /// </summary>
    [SerializeField]
    private Button _findButton;

    [SerializeField]
    private Text _currentNodeText;

    [SerializeField]
    private Scrollbar _hierarchyFormScroll;

    [SerializeField]
    private Button _loadSkillButton;

    [SerializeField]
    private GameObject _schemePanel;

    [SerializeField]
    private Text _freePlaceText;

    /// <summary>
    /// Список с компонентами, которые потребуются для производства предмета выбранной схемы.
    /// </summary>
    [SerializeField]
    private List<ItemUI> _sourceItemsUIList;

    [SerializeField]
    private Text _schemeInfoText;

    #endregion

    #region Private field

    /// <summary>
    /// Holds every entry spawned by UpdateUI, both items and child nodes, in on-screen order;
    /// ClearUI destroys and empties it, and each new entry is positioned from the last one in it.
    /// </summary>
    private List<GameObject> _skillsUIList = new List<GameObject>();
    private List<GameObject> _hierarchyItemsUIList = new List<GameObject>();
    private RectTransform _hierarchyFormRect;
    /// <summary>
    /// Number of component slots a scheme can fill, one for each ElementN pair that ItemSelected
    /// reads.
    /// </summary>
    private const int MAX_SOURCE_TYPE_COUNT = 5;
    private const int ItemsOnRowCount = 4;
    private const float RowDelta = 135f;
    private const float ColumnDelta = 120f;
    private float _hierarchyFormStartHeight;
    /// <summary>
    /// -1 marks the top level of the catalogue; otherwise this is the Id of the node whose children
    /// and items are listed.
    /// </summary>
    private int _currentNodeId = -1;
    /// <summary>
    /// Parent of _currentNodeId, used by UpToParentLevel; -1 when the current node is the top level
    /// or sits directly under it.
    /// </summary>
    private int _parentNodeId = -1;
    /// <summary>
    /// Set by ItemSelected and read by OpenInfo and OpenProduction.
    /// </summary>
    private ProductionScheme _currentSelectedScheme;

    #endregion

    #region Tab implementation

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        base.InitTab(tabTitleButton);

        // ItemSelected indexes slots 0 to 4, so fewer slots abort initialisation; on that path
        // _hierarchyFormRect stays unset and no first build happens.
        if (_sourceItemsUIList == null || _sourceItemsUIList.Count < MAX_SOURCE_TYPE_COUNT)
        {
            Debug.LogError("Ошибка инициализации вкладки.");
            return;
        }
        _hierarchyFormRect = _hierarchyForm.GetComponent<RectTransform>();
        // The height from the scene layout becomes the minimum list height; UpdateUI grows the
        // form above it only when the content needs more room.
        _hierarchyFormStartHeight = _hierarchyFormRect.sizeDelta.y;
        // Without this flag UpdateTab would skip the rebuild and the tab would open empty.
        NeedUpdate = true;
        UpdateTab();
    }

    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            // Cleared before the rebuild, so later calls do nothing until some action sets the
            // flag again.
            NeedUpdate = false;
            // Loading schemes from storage only makes sense while docked, so the button follows
            // InStation on every rebuild.
            _loadSkillButton.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
            _findButton.gameObject.SetActive(MarketState == MarketStateEnum.FoundedItems);
            ClearUI();
            // During a search only the result slots are visible; the tree panel returns when the
            // state goes back to Hierarchy.
            _hierarchyForm.gameObject.SetActive(MarketState != MarketStateEnum.Find && MarketState != MarketStateEnum.FoundedItems);
            if (MarketState != MarketStateEnum.Find && MarketState != MarketStateEnum.FoundedItems)
            {
                // Result slots from an earlier search are hidden once the tab is back in tree
                // mode.
                _findItemsList[0].gameObject.SetActive(false);
                _findItemsList[1].gameObject.SetActive(false);
                _findItemsList[2].gameObject.SetActive(false);
                _findItemsList[3].gameObject.SetActive(false);
            }

            UpdateUI();
        }
    }

    public override FastUIType TabType
    {
        get { return FastUIType.Empty; }
    }

    public override bool IsDisabled
    {
        get
        {
            // The tab cannot be used while the game is in space.
            return MainController.GameState == GameStateEnum.GameOnSpace;
        }
    }

    /// <summary>
    /// Текущий каталог схем.
    /// </summary>
    private List<ItemHierarchy> _hierarchyForTab
    {
        get
        {
            return MainController.SchemesHierarchy;
        }
    }

    #endregion

    /// <summary>
    /// Переход в предыдущие узел иерархии.
    /// </summary>
    public void UpToParentLevel()
    {
        // Hidden first; UpdateUI shows it again unless the new current node is the top level.
        _upToParentLevelButton.gameObject.SetActive(false);
        if (_currentNodeId != -1)
        {
            // Example: with current node 7 whose parent is 3, and node 3 whose ParentId is -1, the
            // call leaves current 3 and parent -1, and the next call reaches the top level.
            _currentNodeId = _parentNodeId;
            if (_parentNodeId != -1)
            {
                _parentNodeId = _hierarchyForTab.FirstOrDefault(item => item.Id == _currentNodeId).ParentId;
            }
        }
        // Rebuilds directly instead of through UpdateTab, so MarketState and the search slots stay
        // as they are.
        ClearUI();
        UpdateUI();
    }

    /// <summary>
    /// При нажатии на кнопку Очистить поле поиска скидывается.
    /// </summary>
    public void ResetFind()
    {
        _marketFindInputField.text = string.Empty;
        // Empty text makes Find switch back to Hierarchy and rebuild the tab.
        Find();
    }

    /// <summary>
    /// Производит поиск по всему списку иерархии.
    /// </summary>
    public void Find()
    {
        _findItemsList[0].gameObject.SetActive(false);
        // Slot 0 is hidden first and shown again only when a search of three or more characters
        // runs.
        if (string.IsNullOrEmpty(_marketFindInputField.text))
        {
            MarketState = MarketStateEnum.Hierarchy;
        }
        else if (_marketFindInputField.text.Length < 3)
        {
            MarketState = MarketStateEnum.Find;
        }
        else
        {
            _findItemsList[0].gameObject.SetActive(true);
            MarketState = MarketStateEnum.FoundedItems;
            // Case-insensitive substring match on NodeName across every node; only the first three
            // matches are kept, one for each of slots 1 to 3.
            var founded = _hierarchyForTab.Where(
                item => item.NodeName.ToLower().Contains(_marketFindInputField.text.ToLower())).Take(3).ToList();
            if (founded != null && founded.Count > 0)
            {
                _findItemsList[1].gameObject.SetActive(true);
                _findItemsList[1].GetComponentInChildren<Text>().text = founded[0].NodeName;
                // Old listeners are removed so repeated searches do not stack handlers; each
                // closure holds this search's founded list, so a click opens the match that was
                // shown.
                _findItemsList[1].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                _findItemsList[1].GetComponentInChildren<Button>().onClick.AddListener(() =>
                {
                    FindItemButtonClick(founded[0].Id, founded[0].ParentId);
                });

                if (founded.Count > 1)
                {
                    _findItemsList[2].gameObject.SetActive(true);
                    _findItemsList[2].GetComponentInChildren<Text>().text = founded[1].NodeName;
                    _findItemsList[2].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                    _findItemsList[2].GetComponentInChildren<Button>().onClick.AddListener(() =>
                    {
                        FindItemButtonClick(founded[1].Id, founded[1].ParentId);
                    });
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
                    _findItemsList[3].GetComponentInChildren<Button>().onClick.AddListener(() =>
                    {
                        FindItemButtonClick(founded[2].Id, founded[2].ParentId);
                    });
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

        _findButton.gameObject.SetActive(MarketState == MarketStateEnum.FoundedItems);
        // Forces the rebuild, which hides the tree in the Find and FoundedItems states.
        NeedUpdate = true;
        UpdateTab();
    }

    /// <summary>
    /// Окно с выбором чертежа со станции для загрузки.
    /// </summary>
    public void OpenFilteredStorageForLoad()
    {
        try
        {
            // Only storage items whose name equals some static scheme name are offered;
            // SendLoadBookOrScheme gets the item the user picks.
            var itemsForSend = MainDataModel.CurrentStationStorage.Where(
                    st => st.ItemName != null && StaticValues.SchemesStatic.FirstOrDefault(sk => sk.Name == st.ItemName) != null).ToList();
            ((SelectItemListUI)ViewGlobalController.SelectItemView).InitPanel(SendLoadBookOrScheme, itemsForSend, "Выбор чертежа для загрузки со склада.",
                "Загрузка чертежа", SpriteTypeEnum.Equipment, "Чертежей", false);
            ViewGlobalController.SelectItemView.SetActive(true);
        }
        catch (Exception ex)
        {
            // Any exception while building or showing the picker is only logged, and the picker
            // may stay closed.
            Debug.LogError("Error " + ex.Message);
        }
    }

    /// <summary>
    /// Информация о выбранном чертеже.
    /// </summary>
    public void OpenInfo()
    {
        if (_currentSelectedScheme != null)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item, _currentSelectedScheme.ProductionResultName);
            ViewGlobalController.InfoPanelView.SetActive(true);
        }
    }

    /// <summary>
    /// Доступна только на станции. Проверка возможности производства по выбранному чертежу.
    /// </summary>
    public void OpenProduction()
    {
        if (MainDataModel.CurrentCharacter.InStation)
        {
            // The station is found by matching the character's SystemID and InstanceID against
            // each station.
            var station = MainDataModel.Stations.FirstOrDefault(s => s.SystemsID == MainDataModel.CurrentCharacter.SystemID && s.InstanceID == MainDataModel.CurrentCharacter.InstanceID);
            var line = SchemeHelper.GetProductionLineByType(SchemeHelper.GetAllProductionLineByStation(station), _currentSelectedScheme.LineType);
            if (line != null)
            {
                // The number of copies that station storage can supply components for; zero means
                // not even one copy can be started.
                int maxCount = SchemeHelper.GetMaxItemForStartProductionByStorageSource(_currentSelectedScheme, MainDataModel.CurrentStationStorage);
                if (maxCount > 0)
                {
                    var tabController = gameObject.GetComponentInParent<TabControllerUI>();
                    var productionTab = (ProductionTab)tabController.TabContentList.First(tab => tab is ProductionTab);
                    // The scheme is handed over before the production tab is activated, and
                    // InitStationLines runs only after the switch.
                    productionTab.CurrentSelectedScheme = _currentSelectedScheme;
                    tabController.SetActiveTabByIndex(tabController.TabContentList.IndexOf(productionTab));
                    productionTab.InitStationLines();
                }
                else
                {
                    MainController.AlertList.Add(new AlertData()
                    {
                        Title = string.Empty,
                        Text = "Не хватает составных компонентов на складе для производства хотя бы одного экземпляра."
                    });
                }
            }
            else
            {
                // Having no line of the scheme's LineType and not being docked both raise an alert
                // with the same line-type text.
                MainController.AlertList.Add(new AlertData()
                {
                    Title = string.Empty,
                    Text = TextHelper.GetProductionLineText(_currentSelectedScheme.LineType)
                });
            }
        }
        else
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = string.Empty,
                Text = TextHelper.GetProductionLineText(_currentSelectedScheme.LineType)
            });
        }
    }
    
    #region private methods

    /// <summary>
    /// Очистка UI.
    /// </summary>
    private void ClearUI()
    {
        // Always removes index 0 until the list is empty, destroying each spawned entry.
        while (_hierarchyItemsUIList.Count > 0)
        {
            Destroy(_hierarchyItemsUIList[0]);
            _hierarchyItemsUIList.Remove(_hierarchyItemsUIList[0]);
        }
        // The placeholder text replaces the scheme panel, so any shown selection disappears with
        // the rebuild.
        _freePlaceText.gameObject.SetActive(true);
        _schemePanel.SetActive(false);
    }

    /// <summary>
    /// Обновление UI.
    /// </summary>
    private void UpdateUI()
    {
        // The visibility set here is read back into parentButtonActive and shapes the layout
        // below.
        _upToParentLevelButton.gameObject.SetActive(_currentNodeId != -1);
        var parentButtonActive = _upToParentLevelButton.gameObject.activeSelf;
        var currentNode = _currentNodeId != -1 ? _hierarchyForTab.FirstOrDefault(item => item.Id == _currentNodeId) : null;
        _currentNodeText.text = _currentNodeId == -1 ?
            "Это верхний уровень каталога" : 
                currentNode != null && !string.IsNullOrEmpty(currentNode.NodeName)
                    ? currentNode.NodeName
                    : "Информация не найдена";
        // Children are the nodes whose ParentId equals the current Id, so -1 gives the top-level
        // nodes.
        var hierarchyList = _hierarchyForTab.Where(item => item.ParentId == _currentNodeId);
        if (hierarchyList == null)
        {
            Debug.LogError("Нет узлов. " + _parentNodeId);
            return;
        }
        var children = hierarchyList.ToList();
        bool currentNodeHasItems = _currentNodeId != -1 && currentNode.NodeItems != null && currentNode.NodeItems.Count > 0;
        // The needed height is 100 per child, 80 for the parent button and 100 per node item.
        // Example: start height 500, 4 children, the button and 2 items give 680, so the form
        // becomes 780 tall and the scrollbar jumps to 1.
        if (children.Count * 100 + (parentButtonActive ? 80 : 0) + (currentNodeHasItems ? currentNode.NodeItems.Count * 100 : 0) > _hierarchyFormStartHeight)
        {
            _hierarchyFormRect.sizeDelta = new Vector2(_hierarchyFormRect.sizeDelta.x, children.Count * 100 + 100 
                + (parentButtonActive ? 80 : 0) + (currentNodeHasItems ? currentNode.NodeItems.Count * 100 : 0));
            _hierarchyFormScroll.value = 1;
        }
        else
        {
            // Content that fits keeps the start height, and the form is moved back to its origin.
            _hierarchyFormRect.sizeDelta = new Vector2(_hierarchyFormRect.sizeDelta.x, _hierarchyFormStartHeight);
            _hierarchyForm.transform.localPosition = Vector2.zero;
        }

        if (parentButtonActive)
        {
            // The parent button takes the top slot: with height 780 it sits at y = 340.
            _upToParentLevelButton.transform.localPosition = new Vector2(-9f, -50f + _hierarchyFormRect.sizeDelta.y / 2);
        }

        if (currentNodeHasItems)
        {
            for (int i = 0; i < currentNode.NodeItems.Count; i++)
            {
                // An item is listed only when the user owns a production scheme named like it,
                // although the height above counts every NodeItem.
                var userScheme = MainDataModel.UserProductionSchemes.FirstOrDefault(scheme => scheme.ProductionSchemeName == currentNode.NodeItems[i].Name);
                if (userScheme != null)
                {
                    var newItem = Instantiate(_itemPrefab);
                    newItem.transform.SetParent(_hierarchyForm.transform, true);
                    // The object name carries the item name; ItemSelected uses it to find the item
                    // again.
                    newItem.name = currentNode.NodeItems[i].Name;
                    // The first entry sits below the top, 80 lower when the parent button is
                    // shown, so 260 with height 780; each later one is 100 below the last entry in
                    // the list.
                    newItem.transform.localPosition = new Vector2(-9f, (_hierarchyItemsUIList.Count > 0 ? _hierarchyItemsUIList[_hierarchyItemsUIList.Count - 1].transform.localPosition.y - 100f : -50f + _hierarchyFormRect.sizeDelta.y / 2 - (parentButtonActive ? 80 : 0)));
                    _hierarchyItemsUIList.Add(newItem);
                    var button = newItem.GetComponentInChildren<Button>();
                    var itemUI = newItem.GetComponent<ItemUI>();
                    itemUI.CountBackground.gameObject.SetActive(false);
                    itemUI.CountText.gameObject.SetActive(false);
                    // For equipment, the level text shows ItemEquipment.Size; for anything else it
                    // is hidden.
                    itemUI.EquipmentLevelText.gameObject.SetActive(currentNode.NodeItems[i].ItemEquipment != null);
                    if (currentNode.NodeItems[i].ItemEquipment != null)
                    {
                        itemUI.EquipmentLevelText.text = currentNode.NodeItems[i].ItemEquipment.Size.ToString();
                    }
                    button.GetComponentInChildren<Text>().text = currentNode.NodeItems[i].Name;
                    SpriteHelper.SetItemIconForItem(currentNode.NodeItems[i].Group, currentNode.NodeItems[i].Name, button.image);
                    button.onClick.AddListener(() =>
                    {
                        ItemSelected(newItem);
                    });
                }
            }
        }

        // Child nodes come after the items and keep the same 100-unit spacing.
        for (int i = 0; i < children.Count; i++)
        {
            GameObject newNodeItem = Instantiate(_itemPrefab);
            newNodeItem.transform.SetParent(_hierarchyForm.transform, true);
            // The Id is stored as the object name so NodeSelected can match it back as a string.
            newNodeItem.name = children[i].Id.ToString();
            var button = newNodeItem.GetComponentInChildren<Button>();
            button.GetComponentInChildren<Text>().text = children[i].NodeName;
            button.onClick.AddListener(() =>
            {
                NodeSelected(newNodeItem);
            });
            var itemUI = newNodeItem.GetComponent<ItemUI>();
            itemUI.CountBackground.gameObject.SetActive(false);
            itemUI.CountText.gameObject.SetActive(false);
            itemUI.SlotLevel.gameObject.SetActive(false);
            _hierarchyItemsUIList.Add(newNodeItem);
            // This entry is already in the list, so the previous one is at Count - 2, not Count -
            // 1 as in the item loop.
            newNodeItem.transform.localPosition = new Vector2(-9f,
                _hierarchyItemsUIList.Count > 1 ? _hierarchyItemsUIList[_hierarchyItemsUIList.Count - 2].transform.localPosition.y - 100f : -50f + _hierarchyFormRect.sizeDelta.y / 2 - (parentButtonActive ? 80 : 0));
        }
    }

    /// <summary>
    /// Нажатие на узел иерархии. переход на уровень ниже. Заполнение UI.
    /// </summary>
    /// <param name="nodeUI">Выбранный узел иерархии.</param>
    private void NodeSelected(GameObject nodeUI)
    {
        // Matches node Ids turned into strings against the clicked object's name.
        var currentNode = _hierarchyForTab.FirstOrDefault(item => item.Id.ToString() == nodeUI.name);
        if (currentNode == null)
        {
            Debug.LogError("Ошибка. Неверный узел. " + nodeUI.name);
            return;
        }

        // The old current node becomes the parent, which moves the view one level down.
        _parentNodeId = _currentNodeId;
        _currentNodeId = currentNode.Id;

        NeedUpdate = true;
        UpdateTab();
    }

    /// <summary>
    /// Выбор предмета.
    /// </summary>
    /// <param name="itemUI">Выбранный предмет.</param>
    private void ItemSelected(GameObject itemUI)
    {
        // Items are only listed under the current node, so the lookup starts from _currentNodeId
        // and then matches the object name against NodeItems.
        var currentNode = _hierarchyForTab.FirstOrDefault(item => item.Id == _currentNodeId);
        if (currentNode == null || currentNode.NodeItems == null || currentNode.NodeItems.Count == 0)
        {
            Debug.LogError("Ошибка. Неверный узел. " + itemUI.name);
            return;
        }
        var currentItem = currentNode.NodeItems.FirstOrDefault(item => item.Name == itemUI.name);
        if (currentItem == null)
        {
            Debug.LogError("Ошибка. Неверный узел. " + itemUI.name);
            return;
        }
        // The static scheme is found by appending the suffix to the item name, so item "X" looks
        // up "X#Scheme". Matches without an ItemProductionScheme are skipped.
        string schemeName = currentItem.Name + "#Scheme";
        var currentScheme = StaticValues.SchemesStatic.FirstOrDefault(s => s.Name == schemeName && s.ItemProductionScheme != null);
        if (currentScheme == null)
        {
            Debug.LogError("Ошибка. Неверный узел. " + schemeName);
            return;
        }
        _currentSelectedScheme = currentScheme.ItemProductionScheme;
        _schemeInfoText.text = "Время производства предмета: " + _currentSelectedScheme.TimeNeed
                            + "\nТип линии: " + TextHelper.GetProductionLineName(_currentSelectedScheme.LineType);
        // Each of the five ElementN pairs fills the slot with the same index; slots with a count
        // of zero end up hidden.
        UpdateSourceItemUI(_sourceItemsUIList[0], _currentSelectedScheme.Element1Count, _currentSelectedScheme.Element1Name);
        UpdateSourceItemUI(_sourceItemsUIList[1], _currentSelectedScheme.Element2Count, _currentSelectedScheme.Element2Name);
        UpdateSourceItemUI(_sourceItemsUIList[2], _currentSelectedScheme.Element3Count, _currentSelectedScheme.Element3Name);
        UpdateSourceItemUI(_sourceItemsUIList[3], _currentSelectedScheme.Element4Count, _currentSelectedScheme.Element4Name);
        UpdateSourceItemUI(_sourceItemsUIList[4], _currentSelectedScheme.Element5Count, _currentSelectedScheme.Element5Name);
        // The reverse of ClearUI: the placeholder hides and the scheme panel appears.
        _freePlaceText.gameObject.SetActive(false);
        _schemePanel.SetActive(true);
    }

    /// <summary>
    /// Обновление UI карточки требуемого элемента.
    /// </summary> 
    /// <param name="itemUI">Карточка UI предмета</param>
    /// <param name="elementCount">Максимальное количество требуемых предметов.</param>
    /// <param name="elementName">Имя требуемого предмета.</param>
    private void UpdateSourceItemUI(ItemUI itemUI, int elementCount, string elementName)
    {
        // A count of zero or less hides the slot and leaves its old contents untouched.
        itemUI.gameObject.SetActive(elementCount > 0);
        if (elementCount > 0)
        {
            itemUI.StartInit();
            itemUI.TitleText.text = elementName;
            itemUI.CountText.text = elementCount.ToString();
            // An unknown component name keeps the title and count but sets no icon, and only logs
            // an error.
            var itemStatic = SqlAdapter.StaticValues.GetItemFromStaticData(elementName);
            if (itemStatic != null)
            {
                SpriteHelper.SetItemIconForItem(itemStatic.Group, itemStatic.Name, itemUI.SlotButtonImage);
            }
            else
            {
                Debug.LogError("source name not found.");
            }
        }
    }

    /// <summary>
    /// Делает активной выбранную категорию иерархии, которая содержит найденный по фильтру предмет.
    /// Выбирает нужный.
    /// </summary>
    /// <param name="id">Id предмета которого надо активировать.</param>
    /// <param name="parentId">Id родителя.</param>
    private void FindItemButtonClick(int id, int parentId)
    {
        // The found node itself becomes current, and parentId keeps UpToParentLevel working, so
        // the tab opens inside the match.
        _currentNodeId = id;
        _parentNodeId = parentId;
        // Back in tree mode with the query cleared, so the rebuild shows the tree and hides the
        // result slots.
        MarketState = MarketStateEnum.Hierarchy;
        _marketFindInputField.text = string.Empty;
        NeedUpdate = true;
        UpdateTab();
    }

    /// <summary>
    /// Отправка на сервер запроса на загрузку схемы или чертежа на станцию.
    /// </summary>
    /// <param name="currentSelectedItem">Выбранный чертеж.</param>
    private void SendLoadBookOrScheme(CommonItem currentSelectedItem)
    {
        Debug.Log("локальные проверки на загрузку чертежа");
        // Cancelling the picker may pass null, in which case nothing is sent.
        if (currentSelectedItem != null)
        {
            // запрос
            MainController.AppServerClient.send(CommandEnum.LoadProductionScheme, currentSelectedItem);
        }
    }

    #endregion
}
