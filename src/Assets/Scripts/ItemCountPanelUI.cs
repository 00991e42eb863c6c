/*
 * Lets the player choose a quantity, and in some states a per-item price, for either a plain item
 * or a market record, then returns the choice through a callback. Each of the three init methods
 * stores one callback, clears the other two, copies the incoming data and works out the maximum
 * count for the given state. Each then calls InitPanel, which lays out the slider, count and price
 * widgets, the title and the icon. The public update methods keep the slider, the count field and
 * the total in step. Send writes the chosen count into the copy, invokes whichever callback is set
 * and hides the panel.
 */
using System;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

// класс для выбора количества при создании заказа на рынке и при продаже/покупке предмета на рынке
internal class ItemCountPanelUI : BaseUIViewLogic, IAlertUI
{
    /// <summary>
    /// Decides which widgets are editable, how the maximum count and the price sign are derived,
    /// and the accept-button text.
    /// </summary>
    internal enum CountPanelState
    {
        Default,
        ToMarket,
        FromMarket,
        FromStorageForOrder,
        CancelLotOnMarket,
        CancelOrderOnMarket,
        CreateNewOrder,
        RefineOre,
        Production
    }

    [SerializeField]
    private   Text                _titleGroupText;

    [SerializeField]
    private   Text                _titleNameText;

    [SerializeField]
    private   Text                _countLabel;

    [SerializeField]
    private   Text                _countText;

    [SerializeField]
    private   Text                _maxText;

    [SerializeField]
    private   Text                _walletText;

    [SerializeField]
    private   Slider              _countSlider;

    [SerializeField]
    private   Image               _objectImage;

    [SerializeField]
    private   GameObject          _sliderBlock;

    [SerializeField]
    private   GameObject          _priceBlock;

    [SerializeField]
    private   Text                _acceptButtonText;

    [SerializeField]
    private   Text                _summaryPriceText;

    [SerializeField]
    private   Text                _priceText;

    [SerializeField]
    private   Text                _ownerText;

    [SerializeField]
    private   InputField          _priceInputField;

    [SerializeField]
    private   InputField          _countInputField;

    /// <summary>
    /// Used as the key for the static-data lookup in InitPanel.
    /// </summary>
    private string _itemName = string.Empty;

    /// <summary>
    /// After any init method only one of these three callbacks is non-null, and Send invokes
    /// whichever one it is.
    /// </summary>
    private Action<CommonItem>          _actionForSendItem;
    private Action<CommonItem, int>     _actionForSendItemWithPrice;
    private Action<Market>              _actionForSendMarket;

    /// <summary>
    /// Copies of the caller's data, with one of the two left null; Send and OpenInfoPanel branch on
    /// which one is set.
    /// </summary>
    private CommonItem _itemForSend;
    private Market     _marketForSend;

    /// <summary>
    /// Becomes the slider maximum in InitPanel.
    /// </summary>
    private int          _itemsCount        = 1;
    /// <summary>
    /// Holds either the player's balance or their stock of the item, depending on the state; it
    /// caps the count only in FromStorageForOrder and is otherwise only shown in the wallet text.
    /// </summary>
    private int          _walletMaxOrItemsCount;
    /// <summary>
    /// Filled by TryParse in CountTextUpdate.
    /// </summary>
    private int          _currentCountValue = 1;
    /// <summary>
    /// Set from the input field when the price is editable, or from the market record when it is
    /// read-only; it is negative in some order states.
    /// </summary>
    private int          _priceForOneItem   = 1;
    private CountPanelState _countPanelState;
    private bool            _readOnlyPriceField;
    /// <summary>
    /// Fixed slider maximum when a new order is created, since there is no record count to limit
    /// it.
    /// </summary>
    private const int MaxItemsForNewOrder = 100;

    /// <summary>
    /// Count-only variant: the callback receives the item copy with the chosen Count.
    /// </summary>
    public void InitInfoPanel(Action<CommonItem> actionForSend, CommonItem itemForSend, CountPanelState countPanelState)
    {
        _actionForSendItem = actionForSend;
        _actionForSendItemWithPrice = null;
        _actionForSendMarket = null;
        InitPanelWithCommonItem(itemForSend, countPanelState);
    }

    /// <summary>
    /// The callback receives the item copy with the chosen Count and the per-item price.
    /// </summary>
    public void InitMarketPanel(Action<CommonItem, int> actionForSend, CommonItem itemForSend, CountPanelState countPanelState, int walletMaxOrItemsCount)
    {
        _actionForSendItem = null;
        _actionForSendItemWithPrice = actionForSend;
        _actionForSendMarket = null;
        _walletMaxOrItemsCount = walletMaxOrItemsCount;
        InitPanelWithCommonItem(itemForSend, countPanelState);
    }

    /// <summary>
    /// Market-record variant, used for lots and orders; it derives the maximum count and the price
    /// before handing over to InitPanel.
    /// </summary>
    public void InitMarketPanel(Action<Market> actionForSend, Market marketItem, CountPanelState countPanelState, int walletMaxOrItemsCount)
    {
        _actionForSendItem = null;
        _actionForSendItemWithPrice = null;
        _actionForSendMarket = actionForSend;
        _walletMaxOrItemsCount = walletMaxOrItemsCount;
        _itemForSend = null;
        // A field-by-field copy, so the Count and Price written in Send do not change the caller's
        // record.
        _marketForSend = new Market
        {
            CharacterName = marketItem.CharacterName,
            Count = marketItem.Count,
            SystemID = marketItem.SystemID,
            InstanceID = marketItem.InstanceID,
            ItemName = marketItem.ItemName,
            Price = marketItem.Price,
            Id = marketItem.Id
        };
        switch (countPanelState)
        {
            // The maximum is limited by both the order's remaining count and the player's stock.
            // For example, an order for 10 with 4 in storage gives a maximum of 4.
            case CountPanelState.FromStorageForOrder:
                    
                _itemsCount = _marketForSend.Count > walletMaxOrItemsCount 
                    ? walletMaxOrItemsCount 
                    : _marketForSend.Count;
                break;
            case CountPanelState.CreateNewOrder:
                // The record's own count is ignored here in favour of the fixed cap.
                _itemsCount = MaxItemsForNewOrder;
                break;
            default:
                _itemsCount = _marketForSend.Count;
                break;
        }
            
        // This has to be known before InitPanel runs, because the price is only taken from the
        // record when the field is read-only; ToMarket and CreateNewOrder leave the price to the
        // input field.
        _readOnlyPriceField = !(countPanelState == CountPanelState.ToMarket || countPanelState == CountPanelState.CreateNewOrder);
        if (_readOnlyPriceField && _marketForSend != null)
        {
            // Order-side states negate the price. For example, cancelling an order at 50 per item
            // with 3 selected shows a total of -150.
            _priceForOneItem = ((countPanelState == CountPanelState.FromStorageForOrder || 
                                 countPanelState == CountPanelState.CreateNewOrder ||
                                 countPanelState == CountPanelState.CancelOrderOnMarket) ? -1 : 1) * _marketForSend.Price;
        }

        _itemName = _marketForSend.ItemName;
        
        InitPanel(countPanelState);
    }

    /// <summary>
    /// Only Count, CurrentHP and ItemName are copied into the fresh item, and its Count becomes the
    /// slider maximum.
    /// </summary>
    private void InitPanelWithCommonItem(CommonItem itemForSend, CountPanelState countPanelState)
    {
        _itemForSend = new CommonItem
        {
            Count = itemForSend.Count,
            CurrentHP = itemForSend.CurrentHP,
            ItemName = itemForSend.ItemName
        };
        _itemsCount = _itemForSend.Count;

        _itemName = _itemForSend.ItemName;
            
        _marketForSend = null;

        InitPanel(countPanelState);
    }

    /// <summary>
    /// Shared layout step for both item and market setup; it relies on _itemsCount,
    /// _priceForOneItem and the copies already being set.
    /// </summary>
    private void InitPanel(CountPanelState countPanelState)
    {
        _countLabel.text = "Количество предметов: ";
        _walletText.text = string.Empty;

        _countPanelState = countPanelState;
        _readOnlyPriceField = !(_countPanelState == CountPanelState.ToMarket ||
                                _countPanelState == CountPanelState.CreateNewOrder);
        // Passed only to the helper that builds the owner text.
        bool readOnlyCount = (_countPanelState == CountPanelState.CancelOrderOnMarket
                              || _countPanelState == CountPanelState.CreateNewOrder
                              || _countPanelState == CountPanelState.FromStorageForOrder);

        // The slider and count input appear only when there is a choice to make; with a single
        // item the static count text is shown instead.
        _sliderBlock.SetActive(_itemsCount > 1);
        _priceBlock.SetActive(_countPanelState != CountPanelState.Default);
        _priceInputField.gameObject.SetActive(!_readOnlyPriceField);

        // This takes the slider's value from before this setup; SetWalletAndCountText below
        // rewrites it once the slider has been reset.
        _countInputField.text = _countSlider.value.ToString();
        _countInputField.gameObject.SetActive(_itemsCount > 1);
        _countText.gameObject.SetActive(!_countInputField.gameObject.activeSelf);
        _priceText.gameObject.SetActive(_readOnlyPriceField);
        _priceText.text = _priceForOneItem.ToString();

        // The maximum is set before the value because Slider clamps its value to the range, so the
        // panel opens at the full count.
        _countSlider.maxValue = _itemsCount;
        _countSlider.value = _countSlider.maxValue;

        // For an order taken from storage, the order's own remaining count is appended below the
        // effective maximum.
        _maxText.text = _countSlider.maxValue + (_countPanelState == CountPanelState.FromStorageForOrder ? "\n(в заказе максимум: " + _marketForSend.Count + ")" : string.Empty);
        
        // SliderValueUpdate calls SetWalletAndCountText again and also fills the per-item price
        // and the total.
        SetWalletAndCountText();
        SliderValueUpdate();
        
        _ownerText.text = _marketForSend != null ? TextHelper.GetStationAndOwnerTextForOrder(_marketForSend, readOnlyCount) : string.Empty;
            
        // If the name has no static data, the error is logged and the panel hides, leaving the
        // title, button text and icon untouched.
        var itemFromStaticData = StaticValues.GetItemFromStaticData(_itemName);
        if (itemFromStaticData == null)
        {
            Debug.LogError("Предмет не найден " + _itemName + ".");
            Close();
            return;
        }
        _titleGroupText.text = TextHelper.GetNameOfItemGroupForMarket(itemFromStaticData.Group, true) + ": Выбор количества";
            
        // Skill items are recognised by the Skills enum name appearing inside the item name, and
        // their display name comes from TextHelper.
        if (itemFromStaticData.Name.Contains(ItemGroupEnum.Skills.ToString()))
        {
            _titleNameText.text = TextHelper.GetSkillName(itemFromStaticData.Name);
        }
        else
        {
            _titleNameText.text = itemFromStaticData.Name;
        }

        _acceptButtonText.text = TextHelper.GetCountPanelAcceptText(_countPanelState);
        
        SpriteHelper.SetItemIconForItem(itemFromStaticData.Group, itemFromStaticData.Name, _objectImage);
    }

    /// <summary>
    /// The wallet line is filled only for these three states; every other state keeps the empty
    /// text set in InitPanel.
    /// </summary>
    private void SetWalletAndCountText()
    {
        switch (_countPanelState)
        {
            case CountPanelState.FromStorageForOrder:
                _walletText.text = "Предметов у вас на складе: " + _walletMaxOrItemsCount;
                break;
            case CountPanelState.ToMarket:
            case CountPanelState.FromMarket:
                _walletText.text = "Ваш счет: " + _walletMaxOrItemsCount;
                break;
        }

        _countText.text = _countSlider.value.ToString();
        // The field is rewritten only when it disagrees with the slider, for example after the
        // slider has clamped a typed value.
        if (_countInputField.text != _countSlider.value.ToString())
        {
            _countInputField.text = _countSlider.value.ToString();
        }
    }

    /// <summary>
    /// Refreshes the texts and recomputes the total as the per-item price times the slider value.
    /// </summary>
    public void SliderValueUpdate()
    {
        SetWalletAndCountText();

        if (!_readOnlyPriceField)
        {
            // TryParse writes straight into the per-item price. If the text cannot be parsed, the
            // field is reset to "1".
            if (!int.TryParse(_priceInputField.text, out _priceForOneItem))
            {
                _priceInputField.text = "1";
            }
        }
        else
        {
            _priceText.text = _priceForOneItem.ToString();
        }

        // For example, a price of 25 with 4 selected shows 100.
        _summaryPriceText.text = (_priceForOneItem * _countSlider.value).ToString();
    }

    /// <summary>
    /// Text that is not a number, or is below 1, becomes 1. A value above the maximum passes
    /// through and the slider clamps it: "500" with a maximum of 20 becomes 20, and
    /// SetWalletAndCountText then writes "20" back into the field.
    /// </summary>
    public void CountTextUpdate()
    {
        if (!int.TryParse(_countInputField.text, out _currentCountValue) || _currentCountValue < 1)
        {
            if (_currentCountValue < 1 || _currentCountValue > _countSlider.maxValue)
            {
                _currentCountValue = 1;
            }
        }

        if (_countSlider.value != _currentCountValue)
        {
            _countSlider.value = _currentCountValue;
        }

        SetWalletAndCountText();
    }

    /// <summary>
    /// Price edits take the same path as slider moves, so the total is refreshed.
    /// </summary>
    public void PriceTextUpdate()
    {
        SliderValueUpdate();
    }

    /// <summary>
    /// The count always comes from the slider value truncated to int, never from the input field
    /// text.
    /// </summary>
    public void Send()
    {
        if (_itemForSend != null)
        {
            if (_actionForSendItem != null)
            {
                _itemForSend.Count = (int) _countSlider.value;
                _actionForSendItem.Invoke(_itemForSend);
            }
            else if (_actionForSendItemWithPrice != null)
            {
                _itemForSend.Count = (int) _countSlider.value;
                _actionForSendItemWithPrice.Invoke(_itemForSend, _priceForOneItem);
            }
        }
        else if(_marketForSend != null)
        {
            if (_actionForSendMarket != null)
            {
                _marketForSend.Count = (int) _countSlider.value;
                // Only a new order takes the typed price; every other market state sends the
                // record's own price unchanged.
                if (_countPanelState == CountPanelState.CreateNewOrder)
                {
                    _marketForSend.Price = _priceForOneItem;
                }
                _actionForSendMarket.Invoke(_marketForSend);
            }
        }
        // The panel hides even when no callback was set.
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the info panel for whichever copy is set; the panel is made visible even when neither
    /// is set.
    /// </summary>
    public void OpenInfoPanel()
    {
        if (_itemForSend != null)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item,
                _itemForSend.ItemName,
                false,
                null,
                string.Empty,
                SpriteTypeEnum.OtherIcon,
                string.Empty,
                false,
                null,
                string.Empty,
                SpriteTypeEnum.OtherIcon,
                string.Empty);
        }
        else if(_marketForSend != null)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item,
                _marketForSend.ItemName,
                false,
                null,
                string.Empty,
                SpriteTypeEnum.OtherIcon,
                string.Empty,
                false,
                null,
                string.Empty,
                SpriteTypeEnum.OtherIcon,
                string.Empty);
        }
        ViewGlobalController.InfoPanelView.SetActive(true);
    }
}
