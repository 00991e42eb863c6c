/*
 * Shows the current user's hangar ships in a scrolling list and offers activate, rename and info
 * actions for the chosen ship. InitTab checks the serialized references, registers the row-fill
 * and selection-style callbacks with the ListUI, asks the server for the hangar, and then
 * refreshes. UpdateTab, also polled from Update while NeedUpdate is set, points ShipList at
 * MainDataModel.CurrentHangar and rebuilds the rows. Clicking a row stores its index in
 * _currentSelectedItem, which ActivateSelectedShip and OpenInfoPanel read later, so those actions
 * follow a click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

//Отображение списка кораблей в ангаре
class ShipsListTab : TabUI
{
    #region UI Fields
    [SerializeField]
    private ShipListType _shipListType;

    [SerializeField]
    private ListUI _scrollView;

    [SerializeField]
    ShipForListUI _listItemPrefab;

    [SerializeField]
    Text InfoText;

    [SerializeField]
    private Button _toMarketButton;

    [SerializeField]
    private Button _infoButton;

    [SerializeField]
    private Button _activateSelectedShipButton;

    [SerializeField]
    private Button _shipRenameButton;

    [SerializeField]
    private Text _toMarketLabel;

    [SerializeField]
    private Text _activateSelectedShipLabel;

    [SerializeField]
    private Text _shipCountText;
    #endregion

    internal List<Ship> ShipList { get; set; } = new List<Ship>();
    /// <summary>
    /// A value of -1 means no row has been clicked yet; the action buttons that index ShipList with
    /// it are shown only by ItemClick.
    /// </summary>
    int _currentSelectedItem = -1;

    public override FastUIType TabType
    {
        get
        {
            // Both branches return Hangar, so the tab type does not change with the list type.
            switch (_shipListType)
            {
                case ShipListType.CurrentUserHangar:
                    return FastUIType.Hangar;

                default:
                    return FastUIType.Hangar;
            }
        }
    }

    public override bool IsDisabled
    {
        get
        {
            switch (_shipListType)
            {
                case ShipListType.CurrentUserHangar:
                default:
                    // The tab is disabled while the game state is GameOnSpace.
                    return MainController.GameState == GameStateEnum.GameOnSpace;
            }
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // Runs the reference checks explicitly, ahead of StartInit, which dereferences _scrollView
        // and _listItemPrefab.
        OnEnable();
        StartInit();
        // The request is only sent here, and UpdateTab below reads whatever CurrentHangar already
        // holds rather than waiting for the reply.
        SendUpdateItemListCommand(_shipListType);
        base.InitTab(tabTitleButton);
        UpdateTab();
    }

    internal static void SendUpdateItemListCommand(ShipListType shipListType)
    {
        switch (shipListType)
        {
            case ShipListType.CurrentUserHangar:
            default:
                // Every list type sends HangarShipGet with an empty payload.
                MainController.AppServerClient.send(CommandEnum.HangarShipGet, string.Empty);
                break;
        }
    }

    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            // The flag is cleared first, so each raise of NeedUpdate causes one rebuild.
            NeedUpdate = false;
            switch (_shipListType)
            {
                case ShipListType.CurrentUserHangar:
                default:
                    // ShipList now refers to the same list object as CurrentHangar, so edits made
                    // to the hangar, as in Rename, show up through ShipList.
                    ShipList = MainDataModel.CurrentHangar;
                    break;
            }

            _scrollView.Refresh(ShipList);
            InfoText.text = "Выберите корабль для получения информации о нем.";
            HideButtonsAndLabels();

            _shipCountText.text = $"Количество кораблей: {ShipList.Count}";
        }
    }

    //Проверка и проставление всех настроек перед инициализацией
    void OnEnable()
    {
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            enabled = false;
        }

        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            enabled = false;
        }
    }

    //Инициализация ListUi
    void StartInit()
    {
        // Passes the row-fill callback, the prefab to instantiate and the callback that styles
        // selected rows.
        _scrollView.Init(SetItemData,
                         true,
                        _listItemPrefab.gameObject,
                        SetSelectedStyleAction);
    }

    //Установка итема ListUi
    void SetItemData(int index, GameObject listUIItem)
    {
        ShipForListUI itemUI = listUIItem.GetComponent<ShipForListUI>();

        if (itemUI == null)
        {
            Debug.LogError("itemUI not found");

            return;
        }

        // The index is supplied by ListUI and is expected to lie within ShipList.
        Ship currentShip = ShipList[index];

        if (currentShip is null)
        {
            Debug.LogError("currentShip not found");

            return;
        }

        // Marks the row as the active ship when its Id matches the player's ShipId.
        itemUI.SetCurrentShipIndicator(MainDataModel.PlayerShip.ShipId == currentShip.Id);
        // The sprite name is "Ship" followed by the view type that StaticValues.GetViewType gives
        // for the ship type.
        SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, $"Ship{StaticValues.GetViewType(currentShip.Type)}", itemUI.SlotButtonImage);
        itemUI.SlotButton.GetComponentInChildren<Text>().text = $"{currentShip.Type}\nИмя: {currentShip.Name}";
        // The lambda captures this row's index, so a click both fills the info text and lets
        // ListUI apply the selected style.
        itemUI.SlotButton.onClick.AddListener(() => { ItemClick(index); _scrollView.SetSelected(index); });
        // Count and level badges are hidden on ship rows.
        itemUI.CountBackground.SetActive(false);
        itemUI.SlotLevel.SetActive(false);
    }

    //Установка стиля для выбранного итема ListUi
    void SetSelectedStyleAction(bool isSelected, GameObject listUIItem)
    {
        ShipForListUI itemUI = listUIItem.GetComponentInChildren<ShipForListUI>();

        if (itemUI == null)
        {
            Debug.LogError("itemUI not found");

            return;
        }

        itemUI.SetBackgroundColor(isSelected);
    }

    void Update()
    {
        // Polling every frame means a flag raised elsewhere, such as by Rename, triggers a rebuild
        // on the next frame.
        if (NeedUpdate)
        {
            UpdateTab();
        }
    }

    void ItemClick(int index)
    {
        HideButtonsAndLabels();
        _currentSelectedItem = index;

        Ship currentShip = ShipList[index];
        bool thisIsPlayerShip = MainDataModel.PlayerShip.ShipId == currentShip.Id;

        if (_shipListType == ShipListType.CurrentUserHangar)
        {
            // Activation is offered only for ships other than the active one, and renaming only
            // for the active one, which matches Rename acting on PlayerShip.
            _activateSelectedShipButton.gameObject.SetActive(!thisIsPlayerShip);
            _shipRenameButton.gameObject.SetActive(thisIsPlayerShip);
        }

        _infoButton.gameObject.SetActive(true);

        // For ships that are not active, the last line of the text is left empty.
        InfoText.text = $"Тип корабля: {currentShip.Type}" +
                        $"\nИмя корабля:" +
                        $"\n{currentShip.Name}" +
                        $"\n{(thisIsPlayerShip ? "Активный корабль" : string.Empty)}";
    }

    void Rename(string newName)
    {
        // An unchanged name sends nothing to the server.
        if (newName != MainDataModel.PlayerShip.ShipName)
        {
            MainController.AppServerClient.send(CommandEnum.ShipRename, newName);
            MainDataModel.PlayerShip.ShipName = newName;
            // The active ship's local hangar entry is found as the one whose InstanceID and
            // SystemID are both zero.
            Ship ship = MainDataModel.CurrentHangar.FirstOrDefault(s => s.InstanceID == 0 && s.SystemID == 0);
            ship.Name = newName;
            // Updates local data right away instead of waiting for a new hangar list.
            ViewGlobalController.HangarView.NeedUpdate = true;
        }
    }

    void HideButtonsAndLabels()
    {
        _activateSelectedShipButton.gameObject.SetActive(false);
        _toMarketButton.gameObject.SetActive(false);
        _shipRenameButton.gameObject.SetActive(false);
        _infoButton.gameObject.SetActive(false);
        _toMarketLabel.gameObject.SetActive(false);
        _activateSelectedShipLabel.gameObject.SetActive(false);
    }

    public void ItemToMarket()
    {
        Debug.Log("!!!");
    }

    public void ActivateSelectedShip()
    {
        HideButtonsAndLabels();
        ViewGlobalController.FastPanelView.SetActive(false);
        // Closes the current view and opens the warp view before the ShipChange command carries
        // the selected ship's Id.
        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.WarpInfoView);
        MainController.AppServerClient.send(CommandEnum.ShipChange, ShipList[_currentSelectedItem].Id);
    }

    public void OpenRenamePanel()
    {
        // Queues a text alert; the first button passes the entered text to Rename.
        MainController.AlertList.Add(new AlertData
        {
            Title = "Переименование корабля",
            Text = "Текущее название: " + MainDataModel.PlayerShip.ShipName,
            AlertType = AlertType.AlertTextYesCancel,
            FirstButton = "Переименовать",
            SecondButton = "Отмена",
            ActionWithTextForFirstButton = x => Rename(x),
            ContentType = InputField.ContentType.Name,
            Placeholder = "Введите новое название...",
            CurrentText = MainDataModel.PlayerShip.ShipName
        });
    }

    public void OpenInfoPanel()
    {
        ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(
            InfoPanelType.Item,
            ShipList[_currentSelectedItem].Type);
        // The panel is filled with the selected ship's type before it is shown.
        ViewGlobalController.InfoPanelView.SetActive(true);
    }    
}
