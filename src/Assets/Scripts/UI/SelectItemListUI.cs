/*
 * Shows a grid of selectable items in a panel and hands the chosen one to a callback supplied by
 * the caller. InitPanel stores the callback, the labels and the list, clears the selection and
 * rebuilds the grid through UpdateItemList. UpdateItemList creates one prefab per entry, four to a
 * row, and wires each slot's click to ItemSelected. ItemSelected highlights the slot, looks up the
 * item's static data and stores a new CommonItem for Send and OpenInfoPanel. Send passes that item
 * to the callback if the user's skills allow it or the check is waived, and queues an alert
 * otherwise.
 */
using SqlAdapter;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class SelectItemListUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField]
    private GameObject ItemPrefab;
    [SerializeField]
    private GameObject ItemsForm;
    [SerializeField]
    private Text _infoTextForItemSelectingPanel;
    [SerializeField]
    private Text _titleForItemSelectingPanel;
    [SerializeField]
    private Text _itemCountText;
    [SerializeField]
    private Button _itemSelectedButton;
    [SerializeField]
    private Button _itemInfoButton;

    private Text _itemSelectedButtonTitle;

    /// <summary>
    /// Number of slots per grid row; the content height formula and the inner placement loop both
    /// depend on it.
    /// </summary>
    private const int ItemsOnRowCount = 4;
    private const float RowDelta = 135f;
    private const float ColumnDelta = 120f;


    private List<GameObject> _itemsUIList = new List<GameObject>();
    /// <summary>
    /// -1 means no slot is selected, and InitPanel resets it to that value on every call.
    /// </summary>
    private int _currentSelectedItem = -1;
    private string _itemCountTitle;

    private SpriteTypeEnum _spriteType;

    private List<Item> _shipsList = new List<Item>();
    private List<Item> _itemsList = new List<Item>();

    private List<SqlAdapter.CommonItem> _currentItemList;

    private Action<CommonItem> _actionForSendItem;
    private Action<CommonItem, int> _actionForSendItemWithPrice;
    private Action<Market> _actionForSendMarket;
    private CommonItem _commonItemForSend;
    private Item _currentItemForSend;
    /// <summary>
    /// When true, Send skips the skill check and always forwards the selection.
    /// </summary>
    bool _needSkillIgnore = false;
    /// <summary>
    /// Lets InitPanel run the reference checks itself on its first call, which also caches the
    /// select button's title Text that it then writes to.
    /// </summary>
    bool _firstInit = true;

    internal void InitPanel(Action<CommonItem> actionForSend,
        List<CommonItem> itemsForSelecting, string titleText, string selectButtonText,
        SpriteTypeEnum spriteType, string itemCountTitle, bool needSkillIgnore)
    {
        _needSkillIgnore = needSkillIgnore;
        // OnEnable is called by hand once so that _itemSelectedButtonTitle is filled even if
        // InitPanel runs before the component has been enabled; otherwise the relabelling below
        // would meet a null reference.
        if (_firstInit)
        {
            _firstInit = false;
            OnEnable();
        }

        _actionForSendItem = actionForSend;
        _currentItemList = itemsForSelecting;
        _titleForItemSelectingPanel.text = titleText;

        _itemSelectedButtonTitle.text = selectButtonText;
        _itemCountTitle = itemCountTitle;
        _spriteType = spriteType;
        _currentSelectedItem = -1;

        // The select and info buttons stay hidden until ItemSelected shows them for a clicked
        // slot.
        _itemSelectedButton.gameObject.SetActive(false);
        _itemInfoButton.gameObject.SetActive(false);
        _itemSelectedButton.gameObject.SetActive(false);
        _infoTextForItemSelectingPanel.text = "Выберите предмет для получения информации о нем.";

        UpdateItemList();
    }

    public void Send()
    {
        // A null _currentItemForSend (nothing selected, or the name not found in static data)
        // bypasses the skill check; even then the callback fires only if a CommonItem was stored,
        // and the panel closes either way on this branch.
        if (_currentItemForSend == null ||
            SkillsHelper.CheckAvailableWorkWithItem(MainDataModel.UserSkills, _currentItemForSend
            ) || _needSkillIgnore)
        {
            if (_commonItemForSend != null && _actionForSendItem != null)
            {
                _actionForSendItem(_commonItemForSend);
            }

            Close();
        }
        else
        {
            // The panel stays open so the user can pick another item.
            MainController.AlertList.Add(new AlertData
            {
                Title = "Не изучен навык",
                Text = "Нельзя использовать данный предмет, т.к. не был изучен один или несколько навыков, требуемых для использования предмета."
            });
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OpenInfoPanel()
    {
        // The info panel is shown even with no selection, just without being set up for an item.
        if (_commonItemForSend != null)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item,
                _commonItemForSend.ItemName);
        }
        ViewGlobalController.InfoPanelView.SetActive(true);
    }

    /// <summary>
    /// Disables the component for each missing reference and caches the Text under the select
    /// button, which InitPanel relabels.
    /// </summary>
    private void OnEnable()
    {
        if (ItemPrefab == null)
        {
            Debug.Log("ItemPrefab is not set.");
            enabled = false;
        }

        if (ItemsForm == null)
        {
            Debug.Log("ItemsForm is not set.");
            enabled = false;
        }

        if (!_infoTextForItemSelectingPanel)
        {
            Debug.Log("_infoTextForItemSelectingPanel is not set.");
            enabled = false;
        }

        if (!_titleForItemSelectingPanel)
        {
            Debug.Log("_titleForItemSelectingPanel is not set.");
            enabled = false;
        }

        if (!_itemSelectedButton)
        {
            Debug.Log("_itemSelectedButton is not set.");
            enabled = false;
        }
        else
        {
            _itemSelectedButtonTitle = _itemSelectedButton.GetComponentInChildren<Text>();
            if (!_itemSelectedButtonTitle)
            {
                Debug.Log("_itemSelectedButtonTitle is not set.");
                enabled = false;
            }
        }
    }

    private void UpdateItemList()
    {
        // Destroy only takes effect at the end of the frame, so each entry is also removed from
        // the list by hand.
        while (_itemsUIList.Count > 0)
        {
            Destroy(_itemsUIList[ 0 ]);
            _itemsUIList.Remove(_itemsUIList[ 0 ]);
        }

        _itemsUIList = new List<GameObject>();

        if (_currentItemList != null)
        {
            var rect = ItemsForm.GetComponent<RectTransform>();
            // (Count - 1) / 4 is the zero-based index of the last row; with up to three rows the
            // height stays 436, e.g. 13 items give 12 / 4 = 3 > 2 and a height of 150 * 4 = 600,
            // while 0 items give 0 because integer division truncates toward zero.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x,
                (_currentItemList.Count - 1) / ItemsOnRowCount > 2 ? 150 * ((_currentItemList.Count - 1) / ItemsOnRowCount + 1) : 436);

            // i counts rows and itemCounter counts items; the inner loop fills up to four slots
            // and both loops stop once every entry is placed.
            for (int i = 0, itemCounter = 0; itemCounter < _currentItemList.Count; i++)
            {
                for (int j = 0; j < ItemsOnRowCount && itemCounter < _currentItemList.Count; j++, itemCounter++)
                {
                    var newItem = Instantiate(ItemPrefab);
                    newItem.transform.SetParent(ItemsForm.transform, true);
                    // Slot names are the entry's index in _currentItemList.
                    newItem.name = itemCounter.ToString();
                    // The first column sits 45 from the left edge and columns are 115 apart (j = 1
                    // gives 90 + 70 = 160); the first row sits 70 below the top and rows are 135
                    // apart (i = 1 gives 65 + 140 = 205).
                    newItem.transform.localPosition = new Vector2(-rect.sizeDelta.x / 2f +
                                                                  45 * (j + 1) + 70 * j,
                        rect.sizeDelta.y / 2f -
                        65 * i - 70 * (i + 1));
                    _itemsUIList.Add(newItem);

                    var itemUI = newItem.GetComponent<ItemUI>();

                    // When the name is missing from static data the slot is still created and kept
                    // in _itemsUIList, but is left blank and has no click listener, so list
                    // indices stay aligned.
                    var itemOnDisplay = StaticValues.GetItemFromStaticData(_currentItemList[ itemCounter ].ItemName);

                    if (itemOnDisplay != null)
                    {
                        // Ships take their sprite name from the ship's view type rather than from
                        // the item name.
                        SpriteHelper.LoadPicture(_spriteType,
                            SpriteHelper.ItemSpriteName(itemOnDisplay.Group == ItemGroupEnum.Ships
                                    ? "Ship" + itemOnDisplay.ItemShipValue.ViewType
                                    : _currentItemList[ itemCounter ].ItemName,
                                itemOnDisplay.Group.ToString()), itemUI.SlotButtonImage);
                        
                        // For skills and production schemes only the text before the first '#' is
                        // shown; a name without '#' is shown whole.
                        if (itemOnDisplay.ItemSkill != null || itemOnDisplay.ItemProductionScheme != null)
                        {
                            itemUI.SlotButton.GetComponentInChildren<Text>().text =
                                _currentItemList[ itemCounter ].ItemName.Split('#') [ 0 ];
                        }
                        else
                        {
                            itemUI.SlotButton.GetComponentInChildren<Text>().text =
                                _currentItemList[ itemCounter ].ItemName;
                        }

                        // newItem and itemUI are declared inside the loop body, so each listener
                        // captures its own slot.
                        itemUI.SlotButton.onClick.AddListener(() => ItemSelected(newItem, itemUI));

                        // The count badge is hidden for ships.
                        itemUI.CountBackground.SetActive(itemOnDisplay.ItemShipValue == null);

                        // The level badge shows equipment size, or quality for skills and schemes;
                        // for any other item the prefab's text is left unchanged.
                        if (itemOnDisplay.ItemEquipment != null)
                        {
                            itemUI.EquipmentLevelText.text = itemOnDisplay.ItemEquipment.Size.ToString();
                        }
                        else if (itemOnDisplay.ItemSkill != null)
                        {
                            itemUI.EquipmentLevelText.text = itemOnDisplay.Quality.ToString();
                        }
                        else if (itemOnDisplay.ItemProductionScheme != null)
                        {
                            itemUI.EquipmentLevelText.text = itemOnDisplay.Quality.ToString();
                        }

                        itemUI.CountText.text = _currentItemList[ itemCounter ].Count.ToString();
                    }
                    else
                    {
                        Debug.LogError("Предмет не найден: {" + _currentItemList[ itemCounter ].ItemName + "}.");
                    }
                }
            }

            _itemCountText.text = _itemCountTitle + ": " + _currentItemList.Count;
        }
    }

    private void ItemSelected(GameObject targetUI, ItemUI currentItemUI)
    {
        // The slot's position in _itemsUIList equals its entry's index in _currentItemList,
        // because one object is added per entry, in order.
        _currentSelectedItem = _itemsUIList.IndexOf(targetUI);

        foreach (var item in _itemsUIList)
        {
            var itemUI = item.GetComponent<ItemUI>();
            // Every slot is reset to opaque grey (67, 67, 67) before the clicked one is
            // highlighted.
            itemUI.BackgroundImage.color = new Color(67 / 255f, 67 / 255f, 67 / 255f, 255 / 255f);
        }

        currentItemUI.BackgroundImage.color = ColorHelper.SelectObjectColor;

        var listItem = _currentItemList[ _currentSelectedItem ];
        // Only Count, ItemName and CurrentHP are copied into a new object, so the callback gets
        // this object rather than the list entry.
        var currentItem = new CommonItem
        {
            Count = listItem.Count,
            ItemName = listItem.ItemName,
            CurrentHP = listItem.CurrentHP
        };

        _itemSelectedButton.gameObject.SetActive(true);
        _itemInfoButton.gameObject.SetActive(true);

        // This lookup also feeds the skill check in Send.
        _currentItemForSend = StaticValues.GetItemFromStaticData(listItem.ItemName);

        if (_currentItemForSend != null)
        {
            _infoTextForItemSelectingPanel.text =
                TextHelper.GetInfoTextByItem(_currentItemForSend, false);
        }
        else
        {
            Debug.LogError("Не найден предмет {" + listItem.ItemName + "}.");
        }

        _commonItemForSend = currentItem;
    }
}
