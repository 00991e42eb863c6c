/*
 * Shows a grid of item tiles from one of three sources: the player's cargo hold, the selected
 * wreck or the selected container. The static ViewState picks the source. When NeedUpdate is set,
 * Update destroys the old tiles, looks up each entry in static item data, fills the volume bar,
 * sizes the scrollable form and lays out new tiles. Clicking a tile runs ItemSelected, which
 * stores the index, shows the matching action buttons and, for wreck or container loot, works out
 * how many units fit in the hold. ItemTo, ItemFromCargo and OpenInfoPanel act on that stored
 * index, either directly or through the count panel, and send commands to the server.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

class ItemListViewUIViewLogic : BaseUIViewLogic
{
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private GameObject _itemsForm;
    [SerializeField] private Text _infoText;
    [SerializeField] private Text _titleText;
    [SerializeField] private Text _warningText;
    [SerializeField] private Text _itemCountText;
    [SerializeField] private Button _toStorageButton;
    [SerializeField] private Button _pickUpButton;
    [SerializeField] private Button _infoButton;
    [SerializeField] private Button _itemToSpace;
    [SerializeField] private ProgressBar _volumeOfItemListProgressBar;

    /// <summary>
    /// Tiles created by the last rebuild, in the same order as the entries of the source list, so a
    /// tile's position here equals its entry's index in that list.
    /// </summary>
    private List<GameObject> _itemsUIList = new List<GameObject>();
    /// <summary>
    /// Index of the selected tile, and so of its source entry, with -1 meaning nothing is selected;
    /// every rebuild resets it to -1.
    /// </summary>
    private int _currentSelectedItem = -1;
    /// <summary>
    /// Set only by ItemSelected for wreck or container loot. Example: 10.0 free volume and an item
    /// volume of 2.5 give 4.0; ItemTo later truncates it to int, so 3.6 would offer 3 units.
    /// </summary>
    private double _emptyForCountOfItem;   //запоминаем, сколько свободного объема в грузовом отсеке, делим на объем предмета и именно такую сумму берем из остова или контейнера

    /// <summary>
    /// Drives both the loop that places tiles and the row count used to size the form.
    /// </summary>
    private const int ItemsOnRowCount = 4;  //кол-во предметов в одной строке
    private const float RowDelta = 135f;    //смещение строк предметов
    private const float ColumnDelta = 120f; //смещение столбцов предметов
    
    public enum ItemListViewState { CargoView, WreckView, ContainerView };
    /// <summary>
    /// Static, so it is shared by every instance; Update, ItemSelected, ItemTo and OpenInfoPanel
    /// all branch on it to choose which list their indices refer to.
    /// </summary>
    internal static ItemListViewState ViewState = ItemListViewState.CargoView;
    
    #region Unity_Callbacks
    /// <summary>
    /// Checks the serialized references and disables the component when any checked one is missing,
    /// so Update never runs against unassigned UI.
    /// </summary>
    private void OnEnable()
    {
        if (_itemPrefab == null)
        {
            Debug.Log("_itemPrefab is not set.");
            enabled = false;
        }

        if (_itemsForm == null)
        {
            Debug.Log("_itemsForm is not set.");
            enabled = false;
        }
        
        if (!_infoText)
        {
            Debug.Log("_infoText is not set.");
            enabled = false;
        }
        
        if (!_titleText)
        {
            Debug.Log("_titleText is not set.");
            enabled = false;
        }
        
        if (!_warningText)
        {
            Debug.Log("_warningText is not set.");
            enabled = false;
        }
        
        if (!_toStorageButton)
        {
            Debug.Log("_toStorageButton is not set.");
            enabled = false;
        }
        
        if (!_pickUpButton)
        {
            Debug.Log("_pickUpButton is not set.");
            enabled = false;
        }

        if (!_volumeOfItemListProgressBar)
        {
            Debug.Log("_volumeOfItemListProgressBar is not set.");
            enabled = false;
        }
    }

    private void Update()
    {
        // The flag is cleared first, so each request causes exactly one rebuild, on the next frame
        // after it is set.
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // Old indices would not match the rebuilt tiles, so the selection, info text and
            // action buttons are reset before anything is drawn.
            _currentSelectedItem = -1;
            _infoText.text = "Выберите предмет для получения информации о нем.";
            HideButtons();
            
            // Volumes, and below them counts, are added only for entries found in static data, so
            // both lists stay the same length and aligned for the cargo space sum.
            List<double> volumesOfItems = new List<double>();
            Item itemFromStatic = null;
            List<Item> listItems = new List<Item>();
            if (ViewState == ItemListViewState.CargoView)
            {
                _titleText.text = "Трюм";
                List<int> itemsCount = new List<int>();
                foreach (var itemCount in MainDataModel.CurrentCargo)
                {
                    itemFromStatic = StaticValues.GetItemFromStaticData(itemCount.ItemName);
                    if (itemFromStatic != null)
                    {
                        listItems.Add(itemFromStatic);
                        volumesOfItems.Add(itemFromStatic.Volume);
                        itemsCount.Add(itemCount.Count);
                    }
                }
                // The bar's maximum is the ship's cargo capacity and its current value is the
                // space used by the counted items.
                _volumeOfItemListProgressBar.SetNewValue(StaticValues.GetMaxCargoSpace(MainDataModel.PlayerShip.UserShipEquipment),
                    StaticValues.GetCurrentCargoSpace(itemsCount, volumesOfItems), false, false, "Занимаемый объем: ");
                // Every old tile is destroyed and removed before new ones are created, so stale
                // tiles never stay in the form.
                while (_itemsUIList.Count > 0)
                {
                    Destroy(_itemsUIList[0]);
                    _itemsUIList.Remove(_itemsUIList[0]);
                }
                _itemsUIList = new List<GameObject>();

                if (MainDataModel.CurrentCargo != null)
                {
                    RectTransform itemsFormTransform = _itemsForm.GetComponent<RectTransform>();
                    // Up to 12 entries keep the fixed height 436; from 13 entries the height is
                    // 150 per row. Example: 13 entries give (13-1)/4 = 3, so 4 rows and a height
                    // of 600. An empty list gives (0-1)/4 = 0 under C# integer division and so
                    // also gets 436.
                    itemsFormTransform.sizeDelta = new Vector2(itemsFormTransform.sizeDelta.x,
                        (MainDataModel.CurrentCargo.Count - 1) / ItemsOnRowCount > 2
                            ? 150 * ((MainDataModel.CurrentCargo.Count - 1) / ItemsOnRowCount + 1)
                            : 436);
                    // The outer loop moves down a row, the inner loop fills up to ItemsOnRowCount
                    // columns, and the shared index runs through the list once.
                    for(int row = 0, index = 0; index < MainDataModel.CurrentCargo.Count; row++)
                    {
                        for (int column = 0; column < ItemsOnRowCount && index < MainDataModel.CurrentCargo.Count; column++)
                        {
                            GameObject newItem = Instantiate(_itemPrefab);
                            newItem.transform.SetParent(_itemsForm.transform, true);
                            // The tile is named after its source index, which is only a label;
                            // selection uses the tile's position in _itemsUIList.
                            newItem.name = index.ToString();
                            // x = -width/2 + 45 + 115*column and y = height/2 - 70 - 135*row.
                            // Example: with height 436, row 0 sits at y 148 and row 1 at y 13.
                            newItem.transform.localPosition = new Vector2(-itemsFormTransform.sizeDelta.x / 2f + 45 * (column + 1) + 70 * column,
                                itemsFormTransform.sizeDelta.y / 2f - 65 * row - 70 * (row + 1));
                            _itemsUIList.Add(newItem);

                            ItemUI itemUI = newItem.GetComponent<ItemUI>();
                            // Matches by name against the static items collected above; when a
                            // name appears more than once, the first match is used.
                            var searchItem = listItems.FirstOrDefault(item => item.Name == MainDataModel.CurrentCargo[index].ItemName);
                            if (searchItem != null)
                            {
                                SpriteHelper.SetItemIconForItem(searchItem.Group,
                                    MainDataModel.CurrentCargo[index].ItemName, itemUI.SlotButtonImage);
                                ItemUI newItemUI = itemUI;
                                // For skill and production scheme items, the label shows only the
                                // part before the first '#'. For example, "Name#2" shows as
                                // "Name".
                                if (searchItem.ItemSkill != null || searchItem.ItemProductionScheme != null)
                                    itemUI.SlotButton.GetComponentInChildren<Text>().text = MainDataModel.CurrentCargo[index].ItemName.Split('#')[0];
                                else
                                    itemUI.SlotButton.GetComponentInChildren<Text>().text = MainDataModel.CurrentCargo[index].ItemName;
                                // newItem and newItemUI are declared inside the loop body, so each
                                // listener captures its own tile. The loop index is not captured,
                                // which is why ItemSelected finds the index by looking up the tile
                                // in the list.
                                itemUI.SlotButton.onClick.AddListener(() => ItemSelected(newItem, newItemUI));
                                // The level badge appears only for equipment, skill or production
                                // scheme items. It shows the equipment size, or the Quality for
                                // the other two.
                                itemUI.SlotLevel.SetActive(searchItem.ItemEquipment != null || searchItem.ItemSkill != null || searchItem.ItemProductionScheme != null);
                                if (searchItem.ItemEquipment != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.ItemEquipment.Size.ToString();
                                }
                                else if (searchItem.ItemSkill != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.Quality.ToString();
                                }
                                else if (searchItem.ItemProductionScheme != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.Quality.ToString();
                                }
                                itemUI.CountText.text = MainDataModel.CurrentCargo[index].Count.ToString();
                            }
                            else
                                Debug.LogError("Item file error. Item not found.");
                            // The index advances even when lookup fails, so the empty tile still
                            // keeps later tiles aligned with their source indices.
                            index++;
                        }
                    }
                    // Counts list entries (stacks), not the sum of their Count values.
                    _itemCountText.text = "Предметов: " + MainDataModel.CurrentCargo.Count;
                }
            }
            
            
            
            else if (ViewState == ItemListViewState.WreckView)
            {
                _titleText.text = "Остов корабля";
                while (_itemsUIList.Count > 0)
                {
                    Destroy(_itemsUIList[0]);
                    _itemsUIList.Remove(_itemsUIList[0]);
                }
                _itemsUIList = new List<GameObject>();

                // A missing wreck or a missing loot list skips the tiles and shows an empty bar
                // and "-" instead.
                if (MainDataModel.CurrentSelectedForLootWreck != null && MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot != null)
                {
                    List<int> itemsCount = new List<int>();
                    foreach (var itemCount in MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot)
                    {
                        itemFromStatic = StaticValues.GetItemFromStaticData(itemCount.ItemName);
                        if (itemFromStatic != null)
                        {
                            listItems.Add(itemFromStatic);
                            itemsCount.Add(itemCount.Count);
                            volumesOfItems.Add(itemFromStatic.Volume);
                        }
                    }

                    var volume = StaticValues.GetCurrentCargoSpace(itemsCount, volumesOfItems);
                    // The same value is passed as both maximum and current, so the bar shows the
                    // loot's total volume as a full bar.
                    _volumeOfItemListProgressBar.SetNewValue(volume, volume, false, true, "Занимаемый объем: ");


                    RectTransform itemsFormTransform = _itemsForm.GetComponent<RectTransform>();
                    itemsFormTransform.sizeDelta = new Vector2(itemsFormTransform.sizeDelta.x,
                        (MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot.Count - 1) / ItemsOnRowCount > 2
                            ? 150 * ((MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot.Count - 1) / ItemsOnRowCount + 1)
                            : 436);
                    for (int row = 0, index = 0; index < MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot.Count; row++)
                    {
                        for (int column = 0; column < ItemsOnRowCount && index < MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot.Count; column++)
                        {
                            GameObject newItem = Instantiate(_itemPrefab);
                            newItem.transform.SetParent(_itemsForm.transform, true);
                            newItem.name = index.ToString();
                            newItem.transform.localPosition = new Vector2(-itemsFormTransform.sizeDelta.x / 2f + 45 * (column + 1) + 70 * column,
                                itemsFormTransform.sizeDelta.y / 2f - 65 * row - 70 * (row + 1));
                            _itemsUIList.Add(newItem);

                            ItemUI itemUI = newItem.GetComponent<ItemUI>();
                            var searchItem =
                                listItems.FirstOrDefault(it =>
                                    it.Name == MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot[index].ItemName);
                            if (searchItem != null)
                            {
                                ItemUI newItemUI = itemUI;
                                SpriteHelper.SetItemIconForItem(searchItem.Group, MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot[index].ItemName, itemUI.SlotButtonImage);
                                if (searchItem.ItemSkill != null || searchItem.ItemProductionScheme != null)
                                    itemUI.SlotButton.GetComponentInChildren<Text>().text = MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot[index].ItemName.Split('#')[0];
                                else
                                    itemUI.SlotButton.GetComponentInChildren<Text>().text = MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot[index].ItemName;
                                itemUI.SlotButton.onClick.AddListener(() => ItemSelected(newItem, newItemUI));
                                // The count background is hidden for items that have an
                                // ItemShipValue.
                                itemUI.CountBackground.SetActive(searchItem.ItemShipValue == null);
                                itemUI.SlotLevel.SetActive(searchItem.ItemEquipment != null || searchItem.ItemSkill != null || searchItem.ItemProductionScheme != null);
                                if (searchItem.ItemEquipment != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.ItemEquipment.Size.ToString();
                                }
                                else if (searchItem.ItemSkill != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.Quality.ToString();
                                }
                                else if (searchItem.ItemProductionScheme != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.Quality.ToString();
                                }
                                itemUI.CountText.text = MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot[index].Count.ToString();
                            }
                            else
                            {
                                Debug.LogError("Предмет не найден.");
                            }
                            index++;
                        }
                    }

                    _itemCountText.text = "Предметов: " + MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot.Count;
                }
                else
                {
                    // Zero for both values and "-" as the count mark that there is no loot list to
                    // show.
                    _volumeOfItemListProgressBar.SetNewValue(0, 0, false, true, "Занимаемый объем: ");
                    _itemCountText.text = "Предметов: -";
                }
                _infoText.text = "Выберите предмет для получения информации о нем.";
            }
            
            else if (ViewState == ItemListViewState.ContainerView)
            {
                // Follows the same steps as the wreck branch, but reads the selected container's
                // loot list.
                _titleText.text = "Контейнер";
                while (_itemsUIList.Count > 0)
                {
                    Destroy(_itemsUIList[0]);
                    _itemsUIList.Remove(_itemsUIList[0]);
                }
                _itemsUIList = new List<GameObject>();
                if (MainDataModel.CurrentSelectedForLootContainer != null && MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot != null)
                {
                    List<int> itemsCount = new List<int>();
                    foreach (var itemCount in MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot)
                    {
                        itemFromStatic = StaticValues.GetItemFromStaticData(itemCount.ItemName);
                        if (itemFromStatic != null)
                        {
                            listItems.Add(itemFromStatic);
                            itemsCount.Add(itemCount.Count);
                            volumesOfItems.Add(itemFromStatic.Volume);
                        }
                    }

                    var volume = StaticValues.GetCurrentCargoSpace(itemsCount, volumesOfItems);
                    _volumeOfItemListProgressBar.SetNewValue(volume, volume, false, true, "Занимаемый объем: ");


                    RectTransform itemsFormTransform = _itemsForm.GetComponent<RectTransform>();
                    itemsFormTransform.sizeDelta = new Vector2(itemsFormTransform.sizeDelta.x,
                        (MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot.Count - 1) / ItemsOnRowCount > 2
                            ? 150 * ((MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot.Count - 1) / ItemsOnRowCount + 1)
                            : 436);
                    for (int row = 0, index = 0; index < MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot.Count; row++)
                    {
                        for (int column = 0; column < ItemsOnRowCount && index < MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot.Count; column++)
                        {
                            GameObject newItem = Instantiate(_itemPrefab);
                            newItem.transform.SetParent(_itemsForm.transform, true);
                            newItem.name = index.ToString();
                            newItem.transform.localPosition = new Vector2(-itemsFormTransform.sizeDelta.x / 2f + 45 * (column + 1) + 70 * column,
                                itemsFormTransform.sizeDelta.y / 2f - 65 * row - 70 * (row + 1));
                            _itemsUIList.Add(newItem);

                            ItemUI itemUI = newItem.GetComponent<ItemUI>();
                            var searchItem =
                                listItems.FirstOrDefault(it => it.Name == MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot[index].ItemName);
                            if (searchItem != null)
                            {
                                ItemUI newItemUI = itemUI;
                                SpriteHelper.SetItemIconForItem(searchItem.Group, MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot[index].ItemName, itemUI.SlotButtonImage);
                                if (searchItem.ItemSkill != null || searchItem.ItemProductionScheme != null)
                                    itemUI.SlotButton.GetComponentInChildren<Text>().text = MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot[index].ItemName.Split('#')[0];
                                else
                                    itemUI.SlotButton.GetComponentInChildren<Text>().text = MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot[index].ItemName;
                                itemUI.SlotButton.onClick.AddListener(() => ItemSelected(newItem, newItemUI));
                                itemUI.CountBackground.SetActive(searchItem.ItemShipValue == null);
                                itemUI.SlotLevel.SetActive(searchItem.ItemEquipment != null || searchItem.ItemSkill != null || searchItem.ItemProductionScheme != null);
                                if (searchItem.ItemEquipment != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.ItemEquipment.Size.ToString();
                                }
                                else if (searchItem.ItemSkill != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.Quality.ToString();
                                }
                                else if (searchItem.ItemProductionScheme != null)
                                {
                                    itemUI.EquipmentLevelText.text = searchItem.Quality.ToString();
                                }
                                itemUI.CountText.text = MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot[index].Count.ToString();
                            }
                            else
                                Debug.LogError("Предмет не найден.");
                            index++;
                        }
                    }
                    _itemCountText.text = "Предметов: " + MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot.Count;
                }
                else
                {
                    _volumeOfItemListProgressBar.SetNewValue(0, 0, false, true, "Занимаемый объем: ");
                    _itemCountText.text = "Предметов: -";
                }
                _infoText.text = "Выберите предмет для получения информации о нем.";
            }
        }
    }

    /// <summary>
    /// Runs on a tile click. It stores the index, highlights the tile, finds the item's static data
    /// and shows the buttons and info that fit the current view.
    /// </summary>
    private void ItemSelected(GameObject itemObject, ItemUI currentItemUI)
    {
        // Because tiles were added in source order, the tile's position in the list is also the
        // entry's index in the source list.
        _currentSelectedItem = _itemsUIList.IndexOf(itemObject);
        foreach (var gameObj in _itemsUIList)
        {
            var itemUi = gameObj.GetComponent<ItemUI>();
            // Every tile goes back to the default grey (67/255 per channel) before the clicked
            // tile is highlighted, so only one tile appears selected.
            itemUi.BackgroundImage.color = new Color(67f/255, 67f/255, 67f/255);
        }
        currentItemUI.BackgroundImage.color = ColorHelper.SelectObjectColor;
        Item itemFromStatic = null;
        // The same index is read from whichever list ViewState names, which has to be the list the
        // tiles were built from.
        if (ViewState == ItemListViewState.CargoView)
        {
            itemFromStatic = StaticValues.GetItemFromStaticData(MainDataModel.CurrentCargo[_currentSelectedItem].ItemName);
        }
        else if (ViewState == ItemListViewState.WreckView)
        {
            itemFromStatic =
                StaticValues.GetItemFromStaticData(MainDataModel.CurrentSelectedForLootWreck
                    .ItemsForLoot[_currentSelectedItem].ItemName);
        }
        else if (ViewState == ItemListViewState.ContainerView)
        {
            itemFromStatic =
                StaticValues.GetItemFromStaticData(MainDataModel.CurrentSelectedForLootContainer
                    .ItemsForLoot[_currentSelectedItem].ItemName);
        }

        if (itemFromStatic != null)
        {
            _infoButton.gameObject.SetActive(true);
            
            if (ViewState == ItemListViewState.CargoView)
            {
                // In a station the cargo item can go to storage; outside, it can only be dropped
                // into space. Exactly one of the two buttons is shown.
                _toStorageButton.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
                _itemToSpace.gameObject.SetActive(!MainDataModel.CurrentCharacter.InStation);
            }
            else if (ViewState == ItemListViewState.WreckView || ViewState == ItemListViewState.ContainerView)
            {
                //сколько этого предмета может поместиться в грузовой отсек + подсвет кнопку или ставим текст нет места
                List<double> volumesOfItems = new List<double>();
                // Only cargo entries found in static data count toward used space, the same way
                // the rebuild counts them.
                Item itemFromStaticCargo = null;
                List<int> itemsCount = new List<int>();
                foreach (var itemCount in MainDataModel.CurrentCargo)
                {
                    itemFromStaticCargo = StaticValues.GetItemFromStaticData(itemCount.ItemName);
                    if (itemFromStaticCargo != null)
                    {
                        itemsCount.Add(itemCount.Count);
                        volumesOfItems.Add(itemFromStaticCargo.Volume);
                    }
                }
                // Free hold volume divided by this item's volume gives how many units fit. By
                // double arithmetic, a zero item volume gives infinity, or NaN when the free space
                // is also zero.
                _emptyForCountOfItem = StaticValues.GetEmptyCargoSpace(MainDataModel.PlayerShip.UserShipEquipment, itemsCount, volumesOfItems) / itemFromStatic.Volume;
                // Any positive fraction, even 0.3, shows the pick-up button, although ItemTo would
                // then truncate the offer to 0. Zero or NaN shows the "no space" warning.
                if (_emptyForCountOfItem > 0)
                {
                    _pickUpButton.gameObject.SetActive(true);
                    _warningText.gameObject.SetActive(false);
                }
                else
                {
                    _pickUpButton.gameObject.SetActive(false);
                    _warningText.gameObject.SetActive(true);
                    _warningText.text = "Нет места в трюме";
                }
            }

            // Filled only when static data was found; otherwise the text stays at the prompt set
            // by the rebuild.
            _infoText.text = TextHelper.GetInfoTextByItem(itemFromStatic, false);
        }
        else
        {
            Debug.LogError("Предмет не найден.");
        }
    }


    /// <summary>
    /// Hides every action button and the warning, leaving ItemSelected to show the relevant ones
    /// again.
    /// </summary>
    private void HideButtons()
    {
        _toStorageButton.gameObject.SetActive(false);
        _pickUpButton.gameObject.SetActive(false);
        _warningText.gameObject.SetActive(false);
        _infoButton.gameObject.SetActive(false);
        _itemToSpace.gameObject.SetActive(false);
    }

    //подбор предмета из остова/отправка в хранилище станции
    public void ItemTo()
    {
        // Buttons are hidden first, so another action needs a new selection, and for loot a fresh
        // _emptyForCountOfItem.
        HideButtons();
        if (ViewState == ItemListViewState.CargoView)
        {
            if (MainDataModel.CurrentCharacter.InStation)
            {
                // A single unit is sent straight away; a larger stack opens the count panel, which
                // calls SendItemFromCargoToStorage with the chosen amount.
                if (MainDataModel.CurrentCargo[_currentSelectedItem].Count == 1)
                {
                    SendItemFromCargoToStorage(MainDataModel.CurrentCargo[_currentSelectedItem]);
                }
                else
                {
                    ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(SendItemFromCargoToStorage,
                        MainDataModel.CurrentCargo[_currentSelectedItem], ItemCountPanelUI.CountPanelState.Default);
                    ViewGlobalController.ItemCountView.SetActive(true);
                }
            }
        }
        else if (ViewState == ItemListViewState.WreckView)
        {
            // The bounds check protects against a loot list that became shorter since the tile was
            // clicked.
            if (_currentSelectedItem != -1 && _currentSelectedItem < MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot.Count)
            {
                CommonItem itemSendForCount = MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot[_currentSelectedItem];
                var itemFromStatic = StaticValues.GetItemFromStaticData(itemSendForCount.ItemName);
                if (itemFromStatic != null)
                {
                    // When the stack is bigger than the space allows, a new CommonItem with the
                    // truncated count is offered, and the loot entry itself is left unchanged.
                    // Example: a stack of 10 with room for 3.6 offers 3.
                    if (_emptyForCountOfItem < itemSendForCount.Count)
                    {
                        itemSendForCount = new CommonItem { ItemName = itemSendForCount.ItemName, Count = (int) _emptyForCountOfItem, CurrentHP = itemSendForCount.CurrentHP };
                    }
                    ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(SendItemFromWreckToCargo,
                        itemSendForCount, ItemCountPanelUI.CountPanelState.Default);
                    ViewGlobalController.ItemCountView.SetActive(true);
                }
            } 
        }
        else if (ViewState == ItemListViewState.ContainerView)
        {
            if (_currentSelectedItem != -1 &&
                _currentSelectedItem < MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot.Count)
            {
                CommonItem itemSendForCount =
                    MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot[_currentSelectedItem];
                var itemFromStatic = StaticValues.GetItemFromStaticData(itemSendForCount.ItemName);
                if (itemFromStatic != null)
                {
                    if (_emptyForCountOfItem < itemSendForCount.Count)
                    {
                        itemSendForCount = new CommonItem { ItemName = itemSendForCount.ItemName, Count = (int) _emptyForCountOfItem, CurrentHP = itemSendForCount.CurrentHP };
                    }
                    ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(SendItemFromContainerToCargo, itemSendForCount,
                        ItemCountPanelUI.CountPanelState.Default);
                    ViewGlobalController.ItemCountView.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Sends the command with the chosen item and count to the server; nothing in the local lists
    /// is changed here.
    /// </summary>
    private void SendItemFromCargoToStorage(CommonItem itemForSend)
    {
        MainController.AppServerClient.send(CommandEnum.ItemFromCargoToStorage, itemForSend);
    }
    
    
    private void SendItemFromWreckToCargo(CommonItem itemForSend)
    {
        MainController.AppServerClient.send(CommandEnum.ItemFromWreckToCargo, itemForSend);
    }
    
    
    private void SendItemFromContainerToCargo(CommonItem itemForSend)
    {
        MainController.AppServerClient.send(CommandEnum.ItemFromContainerToCargo, itemForSend);
    }

    //отправка в космос
    public void ItemFromCargo()
    {
        // Only acts in the cargo view. As in ItemTo, a single unit is sent at once and larger
        // stacks go through the count panel.
        if (ViewState == ItemListViewState.CargoView)
        {
            if (MainDataModel.CurrentCargo[_currentSelectedItem].Count == 1)
            {
                SendItemFromCargoToSpace(MainDataModel.CurrentCargo[_currentSelectedItem]);
            }
            else
            {
                ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(SendItemFromCargoToSpace,
                    MainDataModel.CurrentCargo[_currentSelectedItem], ItemCountPanelUI.CountPanelState.Default);
                ViewGlobalController.ItemCountView.SetActive(true);
            }
        }
    }
    
    
    private void SendItemFromCargoToSpace(CommonItem itemForSend)
    {
        MainController.AppServerClient.send(CommandEnum.ItemFromCargoToSpace, itemForSend);
    }
    
    
    public void OpenInfoPanel()
    {
        // The info panel is set up with the selected entry's name from the list that matches the
        // current view, then shown below.
        if (ViewState == ItemListViewState.CargoView)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item,
                MainDataModel.CurrentCargo[_currentSelectedItem].ItemName);
        }
        else if (ViewState == ItemListViewState.WreckView)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item,
                MainDataModel.CurrentSelectedForLootWreck.ItemsForLoot[_currentSelectedItem].ItemName);
        }
        else if (ViewState == ItemListViewState.ContainerView)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item,
                MainDataModel.CurrentSelectedForLootContainer.ItemsForLoot[_currentSelectedItem].ItemName);
        }
        // The panel is activated even when no branch matched, in which case it keeps whatever it
        // was last set up with.
        ViewGlobalController.InfoPanelView.SetActive(true);
    }

    #endregion
}
