/*
 * Runs one item-list tab in three modes, chosen by the serialized _itemListType: ship cargo, loot
 * from a selected wreck or container, or station storage. InitTab checks the Inspector references,
 * binds the list view to SetItemData and SetSelectedStyleAction, asks the server for fresh data
 * and then draws. UpdateTab and the per-frame Update redraw from MainDataModel whenever NeedUpdate
 * is set. A row click stores its index in _currentSelectedItem, computes _emptyForCountOfItem and
 * shows only the buttons that fit the item. The public button handlers use that index, usually
 * open the shared count panel with a callback, and the callback sends the server command.
 */
using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Представляет вкладку со списком предметов.
/// </summary>
internal class ItemsListTab : TabUI
{
    /// <summary>
    /// Тип списка предметов.
    /// </summary>
    [SerializeField]
    private ItemListType _itemListType;

    /// <summary>
    /// Список предметов.
    /// </summary>
    [SerializeField]
    private ListUI _scrollView;

    /// <summary>
    /// Префаб элемента списка.
    /// </summary>
    [SerializeField]
    private ItemUI _listItemPrefab;

    /// <summary>
    /// Информационный текст в правой панели.
    /// </summary>
    [SerializeField]
    private Text InfoText;

    /// <summary>
    /// Кнопка "Перенести предмет на склад" или "Выбросить предмет в космос".
    /// </summary>
    [SerializeField]
    private Button _toCargoButton;

    /// <summary>
    /// Кнопка "Выставить предмет на рынок".
    /// </summary>
    [SerializeField]
    private Button _toMarketButton;

    /// <summary>
    /// Кнопка "Переплавить руду".
    /// </summary>
    [SerializeField]
    private Button _refineOreButton;

    /// <summary>
    /// Кнопка "Заправиться".
    /// </summary>
    [SerializeField]
    private Button _refuelButton;

    /// <summary>
    /// Кнопка "Подробная информация".
    /// </summary>
    [SerializeField]
    private Button _infoButton;

    /// <summary>
    /// Метка "Перенести предмет на склад" или "Выбросить предмет в космос".
    /// </summary>
    [SerializeField]
    private Text _toCargoLabel;

    /// <summary>
    /// Метка "Топливный бак полон".
    /// </summary>
    [SerializeField]
    private Text _refuelLabel;

    /// <summary>
    /// Количество предметов.
    /// </summary>
    [SerializeField]
    private Text _itemCountText;

    /// <summary>
    /// Метка "Выставить предмет на рынок".
    /// </summary>
    [SerializeField]
    private Text _itemToMarketLabel;

    /// <summary>
    /// Текст кнопки "К отсеку".
    /// </summary>
    private Text _toCargoButtonTitle;

    /// <summary>
    /// Количество предметов, которые может вместить хранилище.
    /// </summary>
    private double _emptyForCountOfItem;

    /// <summary>
    /// Индекс выранного элемента.
    /// </summary>
    private int _currentSelectedItem = -1;

    /// <summary>
    /// Прогресс-бар объема предметов.
    /// </summary>
    [SerializeField]
    private ProgressBar _volumeOfItemListProgressBar;

    /// <summary>
    /// Список предметов.
    /// </summary>
    private List<CommonItem> _itemList = new List<CommonItem>();

    /// <summary>
    /// Список предметов.
    /// </summary>
    internal List<CommonItem> ItemList
    {
        get
        {
            return _itemList;
        }
        set
        {
            _itemList = value;
        }
    }

    /// <summary>
    /// Тип плоского интерфейса.
    /// </summary>
    public override FastUIType TabType
    {
        get
        {
            // Each list type maps to its own interface type; Storage and any other value fall
            // through to Storage.
            switch (this._itemListType)
            {
                case ItemListType.Cargo:
                    return FastUIType.Cargo;
                case ItemListType.ContainerOrWreck:
                    return FastUIType.ContainerOrWreck;
                case ItemListType.Storage:
                default:
                    return FastUIType.Storage;
            }
        }
    }

    /// <summary>
    /// Значение, определяющее, доступен ли плоский интерфейс для использования.
    /// </summary>
    public override bool IsDisabled
    {
        get
        {
            // Which tabs can be used depends on where the player is: the loot tab is off on a
            // station, the storage tab is off in space.
            switch (this._itemListType)
            {
                case ItemListType.Cargo:
                    // The cargo tab is off only when the fitted equipment gives a maximum cargo
                    // space of exactly zero.
                    return StaticValues.GetMaxCargoSpace(MainDataModel.PlayerShip.UserShipEquipment) == 0.0;
                case ItemListType.ContainerOrWreck:
                    return MainController.GameState == GameStateEnum.GameOnStation;
                case ItemListType.Storage:
                default:
                    return MainController.GameState == GameStateEnum.GameOnSpace;
            }
        }
    }

    /// <summary>
    /// Инициализирует вкладку.
    /// </summary>
    /// <param name="tabTitleButton">Кнопка, которая открыла вкладку.</param>
    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // OnEnable is called directly to check the references again and to cache
        // _toCargoButtonTitle, which UpdateTab writes. StartInit must run before any Refresh,
        // because it tells the list view how to fill and style rows.
        this.OnEnable();
        this.StartInit();
        // UpdateTab below draws whatever MainDataModel holds at this moment.
        SendUpdateItemListCommand(this._itemListType);

        base.InitTab(tabTitleButton);
        // UpdateTab draws only if NeedUpdate is already true; otherwise this call does nothing.
        this.UpdateTab();
    }

    /// <summary>
    /// Отправляет запрос на обновление списка предметов.
    /// </summary>
    /// <param name="itemListType">Тип списка предметов.</param>
    internal static void SendUpdateItemListCommand(ItemListType itemListType)
    {
        switch (itemListType)
        {
            case ItemListType.Cargo:
                MainController.AppServerClient.send(CommandEnum.GetCargo, -1);
                break;
            case ItemListType.ContainerOrWreck:
                // No request is sent for loot, because UpdateTab takes those items from the wreck
                // or container selected in MainDataModel.
                break;
            case ItemListType.Storage:
            default:
                MainController.AppServerClient.send(CommandEnum.StationGetStock, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Обновляет вкладку.
    /// </summary>
    public override void UpdateTab()
    {
        if (!this.NeedUpdate)
        {
            // Skips all redraw work until something raises NeedUpdate.
            return;
        }

        // The flag is cleared before the redraw, so the per-frame Update does not repeat it on the
        // next frame.
        this.NeedUpdate = false;

        switch (this._itemListType)
        {

            case ItemListType.Cargo:
                this.ItemList = MainDataModel.CurrentCargo;
                // The same button moves a stack to storage when docked and throws it into space
                // otherwise; ItemToStorage makes the same station check.
                if (MainDataModel.CurrentCharacter.InStation)
                {
                    this._toCargoButtonTitle.text = "Перенести предмет на склад";
                }
                else
                {
                    this._toCargoButtonTitle.text = "Выбросить предмет в космос";
                }

                break;
            case ItemListType.ContainerOrWreck:
                // A selected wreck takes priority over a selected container. With neither
                // selected, an empty list is used, so the view is cleared and the count shows 0.
                if (MainDataModel.CurrentSelectedForLootWreck != null)
                {
                    this.ItemList = MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot;
                }
                else if (MainDataModel.CurrentSelectedForLootContainer != null)
                {
                    this.ItemList = MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot;
                }
                else
                {
                    this.ItemList = new List<CommonItem>();
                }
                
                break;
            case ItemListType.Storage:
            default:
                this.ItemList = MainDataModel.CurrentStationStorage;
                break;
        }

        // ItemList must be assigned before Refresh, because SetItemData indexes ItemList with the
        // row index the view passes in.
        this._scrollView.Refresh(this.ItemList);
        this.InfoText.text = "Выберите предмет для получения информации о нем.";
        // Action buttons are hidden after a redraw, so none is shown until a row is clicked again.
        this.HideButtonsAndLabels();

        #region PBar
        // Counts and unit volumes go into two parallel lists. Items missing from static data are
        // skipped in both, so position i in one list always matches position i in the other.
        List<double> volumeForOneItemOfCargo = new List<double>();
        Item currentItem = null;
        List<int> currentCargoCount = new List<int>();
        foreach (CommonItem arrayItem in this.ItemList)
        {
            currentItem = StaticValues.GetItemFromStaticData(arrayItem.ItemName);
            if (currentItem != null)
            {
                currentCargoCount.Add(arrayItem.Count);
                volumeForOneItemOfCargo.Add(currentItem.Volume);
            }
        }

        double volumeOfItemsInCargo = StaticValues.GetCurrentStorageSpace(currentCargoCount, volumeForOneItemOfCargo);

        // Only the cargo bar is measured against the ship's maximum cargo space.
        if (this._itemListType == ItemListType.Cargo)
        {
            this._volumeOfItemListProgressBar.SetNewValue(StaticValues.GetMaxCargoSpace(MainDataModel.PlayerShip.UserShipEquipment), volumeOfItemsInCargo, false, false, "Занимаемый объем: ");
        }
        else
        {
            // Storage and loot have no capacity in this code, so the occupied volume is passed as
            // both the maximum and the value.
            this._volumeOfItemListProgressBar.SetNewValue(volumeOfItemsInCargo, volumeOfItemsInCargo, false, true, "Занимаемый объем: ");
        }
        #endregion

        // This counts list entries, not units: two stacks of 5 and 3 show "Предметов: 2".
        this._itemCountText.text = "Предметов: " + this.ItemList.Count;
    }

    /// <summary>
    /// Инициализирует компонент.
    /// </summary>
    private void OnEnable()
    {
        // Each missing reference is logged and disables the component. No check returns early, so
        // every missing reference is reported in one pass.
        if (this._scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            this.enabled = false;
        }

        if (this._listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }

        // The market label is required only outside the cargo tab, because HideButtonsAndLabels
        // touches it only there.
        if (this._itemToMarketLabel == null && _itemListType != ItemListType.Cargo)
        {
            Debug.Log("_itemToMarketLabel is not set.");
            this.enabled = false;
        }

        if (this._toCargoButton == null)
        {
            Debug.Log("_toCargoButton is not set.");
            this.enabled = false;
        }
        else
        {
            // The button caption is looked up once here. UpdateTab then rewrites it on the cargo
            // tab depending on whether the character is docked.
            this._toCargoButtonTitle = this._toCargoButton.GetComponentInChildren<Text>();
            if (this._toCargoButtonTitle == null)
            {
                Debug.Log("_toCargoButtonTitle is not set.");
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Первоначальная инициализация списка предметов.
    /// </summary>
    private void StartInit()
    {
        // Binds the fill callback, the prefab and the selection-style callback. Rows are then
        // built from whatever list is passed to Refresh.
        this._scrollView.Init(
            this.SetItemData,
            true,
            this._listItemPrefab.gameObject,
            this.SetSelectedStyleAction);
    }

    /// <summary>
    /// Тыкает в UI элемент данные из массива.
    /// </summary>
    /// <param name="index">Индекс объекта с данными, который должен быть вставлен в UI элемент.</param>
    /// <param name="listUIItem">Объекта списка.</param>
    private void SetItemData(int index, GameObject listUIItem)
    {
        // Тыкаем в UI элемент тэг-параметр.
        ItemUI itemUI = listUIItem.GetComponent<ItemUI>();
        if (itemUI == null)
        {
            Debug.LogError("itemUI not found");
            return;
        }

        // The index is taken from ItemList, so ItemList must still be the list last given to
        // Refresh.
        CommonItem currentArrayItem = this.ItemList[index];
        Item currentItem = StaticValues.GetItemFromStaticData(currentArrayItem.ItemName);
        // An item missing from static data leaves its row without an icon, caption, count or click
        // handler.
        if (currentItem == null)
        {
            Debug.LogError("currentItem not found");
            return;
        }

        SpriteHelper.SetItemIconForItem(currentItem.Group, currentArrayItem.ItemName, itemUI.SlotButtonImage);

        if (currentItem.ItemSkill != null || currentItem.ItemProductionScheme != null)
        {
            // Skill and production-scheme names show only the part before the first '#'. For
            // example, "Name#x" is shown as "Name".
            itemUI.SlotButton.GetComponentInChildren<Text>().text = currentArrayItem.ItemName.Split('#')[0];
        }
        else
        {
            itemUI.SlotButton.GetComponentInChildren<Text>().text = currentArrayItem.ItemName;
        }

        // The closure keeps this row's index. A click first fills the info panel and buttons, then
        // highlights the row.
        itemUI.SlotButton.onClick.AddListener(
            delegate
            {
                this.ItemClick(index);
                this._scrollView.SetSelected(index);
            });

        // Текст уровня оборудования/размер изображательности/размер производственной схемы
        if (currentItem.ItemEquipment != null)
        {
            // Equipment shows its size, and skills and production schemes show their quality. For
            // any other group this text is not set here.
            itemUI.EquipmentLevelText.text = currentItem.ItemEquipment.Size.ToString();
        }
        else if (currentItem.ItemSkill != null)
        {
            itemUI.EquipmentLevelText.text = currentItem.Quality.ToString();
        }
        else if (currentItem.ItemProductionScheme != null)
        {
            itemUI.EquipmentLevelText.text = currentItem.Quality.ToString();
        }
        
        itemUI.CountText.text = currentArrayItem.Count.ToString();
    }

    /// <summary>
    /// Устанавливает цвет фона для выбранного или невыбранного элемента.
    /// </summary>
    /// <param name="isSelected">Признак, выбран ли элемент списка.</param>
    /// <param name="listUIItem">Объекта списка.</param>
    private void SetSelectedStyleAction(bool isSelected, GameObject listUIItem)
    {
        // The component is looked up in children, while SetItemData takes it from the root object
        // itself.
        ItemUI itemUI = listUIItem.GetComponentInChildren<ItemUI>();
        if (itemUI == null)
        {
            Debug.LogError("itemUI not found");
            return;
        }

        itemUI.SetBackgroundColor(isSelected);
    }

    /// <summary>
    /// Обновляет представление в игровом цикле.
    /// </summary>
    private void Update()
    {
        // Polls every frame, so a NeedUpdate raised by other code is redrawn on the next frame.
        if (this.NeedUpdate)
        {
            this.UpdateTab();
        }
    }

    /// <summary>
    /// Обрабатывает нажатие на предмет в списке.
    /// </summary>
    /// <param name="index">Индекс предмета.</param>
    private void ItemClick(int index)
    {
        // Every action control is hidden first; the branches below turn back on only those that
        // apply to this item.
        this.HideButtonsAndLabels();
        this._currentSelectedItem = index;

        ICommonItem item = this.ItemList[index];
        Item staticItem = StaticValues.GetItemFromStaticData(item.ItemName);

        List<double> volumeForOneItemOfCargo = new List<double>();
        List<int> currentCargoCount = new List<int>();
        // Free space is always measured against the ship's cargo, whatever this tab lists, because
        // the transfer target is the cargo hold.
        foreach (CommonItem arrayItem in MainDataModel.CurrentCargo)
        {
            Item currentItem = StaticValues.GetItemFromStaticData(arrayItem.ItemName);
            if (currentItem != null)
            {
                currentCargoCount.Add(arrayItem.Count);
                volumeForOneItemOfCargo.Add(currentItem.Volume);
            }
        }

        if (staticItem != null)
        {
            this._infoButton.gameObject.SetActive(true);
            bool isCargo = this._itemListType == ItemListType.Cargo;
            // Refuel, refine, market and the free-space calculation apply only to storage and
            // loot. On the cargo tab isCargo alone decides the transfer button, so the stale
            // _emptyForCountOfItem is not read there.
            if (!isCargo)
            {
                if (staticItem.Group == ItemGroupEnum.Fuel)
                {
                    // The refuel button appears only for fuel while the tank is below its maximum.
                    // Otherwise the "tank full" label appears instead.
                    if (MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel < StaticValues.GetMaxFuel(MainDataModel.PlayerShip.UserShipEquipment))
                    {
                        this._refuelButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        this._refuelLabel.gameObject.SetActive(true);
                    }
                }
                else if (staticItem.Group == ItemGroupEnum.BaseResource)
                {
                    this._refineOreButton.gameObject.SetActive(true);
                }

                // Items can be put on the market only while docked.
                this._toMarketButton.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
                // Gives how many units of this item fit into free cargo space. With 10 free and a
                // unit volume of 4, the result is 2.5, so at least one unit fits.
                this._emptyForCountOfItem = StaticValues.GetEmptyCargoSpace(MainDataModel.PlayerShip.UserShipEquipment, currentCargoCount, volumeForOneItemOfCargo) / staticItem.Volume;
            }

            // The transfer button needs room for at least one whole unit (the value must be at
            // least 1.0); on the cargo tab it is always shown.
            this._toCargoButton.gameObject.SetActive(isCargo || this._emptyForCountOfItem >= 1.0);
            // The label appears exactly when the button is hidden, telling the player why no
            // transfer is possible.
            this._toCargoLabel.gameObject.SetActive(!this._toCargoButton.gameObject.activeSelf);
            this.InfoText.text = TextHelper.GetInfoTextByItem(staticItem, false);
        }
        else
        {
            Debug.LogError("Не найден предмет.");
        }
    }

    /// <summary>
    /// Прячет кнопки и метки.
    /// </summary>
    private void HideButtonsAndLabels()
    {
        // These controls are used only outside the cargo tab, and OnEnable does not require the
        // market label on the cargo tab.
        if (this._itemListType != ItemListType.Cargo)
        {
            this._refineOreButton.gameObject.SetActive(false);
            this._toMarketButton.gameObject.SetActive(false);
            this._refuelButton.gameObject.SetActive(false);
            this._infoButton.gameObject.SetActive(false);

            this._refuelLabel.gameObject.SetActive(false);
            this._itemToMarketLabel.gameObject.SetActive(false);
        }

        this._toCargoButton.gameObject.SetActive(false);
        this._toCargoLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Переносит предмет на склад в отсеке.
    /// </summary>
    public void ItemToStorage()
    {
        this.HideButtonsAndLabels();
        // The selected index is applied to MainDataModel.CurrentCargo, so this relies on the cargo
        // tab, where the rows were built from that list.
        if (MainDataModel.CurrentCharacter.InStation)
        {
            // A single unit is sent at once. Larger stacks open the count panel, which later calls
            // the same send method with the chosen amount.
            if (MainDataModel.CurrentCargo[this._currentSelectedItem].Count == 1)
            {
                this.SendItemFromCargoToStorage(MainDataModel.CurrentCargo[this._currentSelectedItem]);
            }
            else
            {
                ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(this.SendItemFromCargoToStorage, MainDataModel.CurrentCargo[this._currentSelectedItem], ItemCountPanelUI.CountPanelState.Default);
                ViewGlobalController.ItemCountView.SetActive(true);
            }
        }
        else
        {
            if (MainDataModel.CurrentCargo[this._currentSelectedItem].Count == 1)
            {
                this.SendItemFromCargoToSpace(MainDataModel.CurrentCargo[this._currentSelectedItem]);
            }
            else
            {
                ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(this.SendItemFromCargoToSpace, MainDataModel.CurrentCargo[this._currentSelectedItem], ItemCountPanelUI.CountPanelState.Default);
                ViewGlobalController.ItemCountView.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Отправляет предмет из отсека в космос.
    /// </summary>
    /// <param name="itemForSend">Предмет для перемещения.</param>
    private void SendItemFromCargoToSpace(CommonItem itemForSend)
    {
        MainController.AppServerClient.send(CommandEnum.ItemFromCargoToSpace, itemForSend);
    }

    /// <summary>
    /// Переносит предмет из хранилища в отсек.
    /// </summary>
    public void ItemToCargo()
    {
        this.HideButtonsAndLabels();

        CommonItem item = this.ItemList[this._currentSelectedItem];
        Item staticItem = StaticValues.GetItemFromStaticData(item.ItemName);
        // Limits the offer to the units that fit. With 2.5 units of room and a stack of 7, the
        // cast truncates to 2. A new object is built, so the listed entry keeps its full count.
        if (this._emptyForCountOfItem < item.Count)
        {
            item = new CommonItem { ItemName = item.ItemName, Count = (int)this._emptyForCountOfItem, CurrentHP = item.CurrentHP };
        }

        ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(this.SendItemFromStorageToCargo, item, ItemCountPanelUI.CountPanelState.Default);
        ViewGlobalController.ItemCountView.SetActive(true);
    }

    /// <summary>
    /// Переплавляет выбранную руду и отправляет продукцию в хранилище.
    /// </summary>
    public void RefineOre()
    {
        this.HideButtonsAndLabels();
        ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(this.RefineOreAndResultToStorage, this.ItemList[this._currentSelectedItem], ItemCountPanelUI.CountPanelState.RefineOre);
        ViewGlobalController.ItemCountView.SetActive(true);
    }

    /// <summary>
    /// Переплавляет выбранную руду и отправляет продукцию в хранилище.
    /// </summary>
    /// <param name="oreForRefine">Выбранная руда.</param>
    private void RefineOreAndResultToStorage(CommonItem oreForRefine)
    {
        MainController.AppServerClient.send(CommandEnum.RefineOre, oreForRefine);
    }

    /// <summary>
    /// Перемещает предмет из хранилища на рынок.
    /// </summary>
    public void ItemToMarket()
    {
        this.HideButtonsAndLabels();
        ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitMarketPanel(this.SendItemFromStorageToMarket, this.ItemList[this._currentSelectedItem], ItemCountPanelUI.CountPanelState.ToMarket, MainDataModel.Wallet);
        ViewGlobalController.ItemCountView.SetActive(true);
    }

    /// <summary>
    /// Отправляет запрос на выставление на рынок.
    /// </summary>
    /// <param name="itemForSend">Предмет для продажи.</param>
    /// <param name="priceForOneItem">Цена за один предмет.</param>
    private void SendItemFromStorageToMarket(CommonItem itemForSend, int priceForOneItem)
    {
        // The listing combines the current character's name, instance and system with the amount
        // and per-unit price from the panel.
        Market item = new Market();
        item.CharacterName = MainDataModel.CurrentCharacter.Name;
        item.Count = itemForSend.Count;
        item.InstanceID = MainDataModel.CurrentCharacter.InstanceID;
        item.SystemID = MainDataModel.CurrentCharacter.SystemID;
        item.ItemName = itemForSend.ItemName;
        item.Price = priceForOneItem;
        MainController.AppServerClient.send(CommandEnum.ItemFromStorageToMarket, item);
    }

    /// <summary>
    /// Отправляет предмет из отсека в хранилище.
    /// </summary>
    /// <param name="itemForSend">Предмет для перемещения.</param>
    private void SendItemFromCargoToStorage(CommonItem itemForSend)
    {
        MainController.AppServerClient.send(CommandEnum.ItemFromCargoToStorage, itemForSend);
    }

    /// <summary>
    /// Отправляет предмет из хранилища в отсек.
    /// </summary>
    /// <param name="itemForSend">Предмет для перемещения.</param>
    private void SendItemFromStorageToCargo(CommonItem itemForSend)
    {
        MainController.AppServerClient.send(CommandEnum.ItemFromStorageToCargo, itemForSend);
    }

    /// <summary>
    /// Заправляет корабль.
    /// </summary>
    public void Refuel()
    {
        this.HideButtonsAndLabels();

        // Refuelling sends the whole selected entry at once, with no count panel.
        MainController.AppServerClient.send(CommandEnum.RefuelFromStorage, this.ItemList[this._currentSelectedItem]);
    }

    /// <summary>
    /// Открывает панель с информацией о предмете.
    /// </summary>
    public void OpenInfoPanel()
    {
        ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item, this.ItemList[this._currentSelectedItem].ItemName);
        // Unlike the other handlers, this one leaves the action buttons visible.
        ViewGlobalController.InfoPanelView.SetActive(true);
    }
}
