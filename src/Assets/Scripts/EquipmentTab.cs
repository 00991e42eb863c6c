/*
 * Drives the ship equipment screen: it lays out the slots of the chosen slot category for the
 * player's ship, or for a blueprint ship in calculator mode, places installed equipment into those
 * slots, fills the status bars and enables the refuel, repair and launch buttons. Button handlers
 * only change selection state and raise NeedUpdate or _equipmentNeedUpdate; Update then calls
 * UpdateTab once, which clears the flags, rebuilds the slot rows and refreshes the scroll view,
 * whose rows are drawn by SetItemData. Picking equipment or a hull goes through the shared
 * selection panel, whose callback EquipItem either sends a server command or stores a pending
 * choice that SetCalculatorState applies to the blueprint. Slot ids combine the category index and
 * the row position, so reading equipment and sending commands must use the same encoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SqlAdapter;

internal class EquipmentTab : TabUI
{
    [SerializeField]
    private ProgressBarWithIcon PlayerShipArmorProgressBar;
    [SerializeField]
    private ProgressBarWithIcon PlayerShipShieldProgressBar;
    [SerializeField]
    private ProgressBarWithIcon PlayerShipEnergyProgressBar;
    [SerializeField]
    private ProgressBarWithIcon PlayerShipFuelProgressBar;
    [SerializeField]
    private ProgressBarWithIcon _playerShipCPUProgressBar;
    [SerializeField]
    private ProgressBarWithIcon _playerShipPowerGridProgressBar;
    [SerializeField]
    private GameObject _selectedSlotTypePanel;
    [SerializeField]
    private List<ButtonWithTwoStates> _slotTypeButtonList = new List<ButtonWithTwoStates>();
    [SerializeField]
    private ButtonWithTwoStates _shipStatsButton;
    [SerializeField]
    private ButtonWithTwoStates _refuelButton;
    [SerializeField]
    private ButtonWithTwoStates _repairButton;
    [SerializeField]
    private ButtonWithTwoStates _launchButton;
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private EquipmentSlotUI _listItemPrefab;
    [SerializeField]
    private EquipmentSlotUI _listSelectedItemPrefab;
    [SerializeField]
    private UnityEngine.UI.Image _slotTypeIcon;
    [SerializeField]
    private UnityEngine.UI.Image _shipTypeIcon;
    [SerializeField]
    private UnityEngine.UI.Text _slotTypeText;

    /// <summary>
    /// Static, so it is shared by every instance and keeps its value between openings; true means
    /// the screen edits _blueprintsShip instead of the real ship. It is only ever switched on here,
    /// through SetCalculatorState(true).
    /// </summary>
    internal static bool IsShipCalculator = false;

    /// <summary>
    /// Equipment list that the slot rows and bar maximums are computed from; UpdateTab points it at
    /// the blueprint's list in calculator mode and at the player ship's list otherwise.
    /// </summary>
    private List<ShipEquipment> _shipEquipment = new List<ShipEquipment>();
    /// <summary>
    /// Repair amount shown on the button and sent with the repair command: the real ship's missing
    /// armor, e.g. max 500 and current 320 gives 180.
    /// </summary>
    private int _repairValue
    {
        get
        {
            return MainDataModel.PlayerShip.ArmorMax - MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor;
        }
    }
    /// <summary>
    /// Refuel amount shown and sent: max fuel from the real ship's equipment minus its current
    /// fuel, e.g. 100 - 30 = 70. It is recomputed on every read, so the value sent reflects the
    /// state at the moment of sending.
    /// </summary>
    private int _refuelValue
    {
        get
        {
            return StaticValues.GetMaxFuel(MainDataModel.PlayerShip.UserShipEquipment) - MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel;
        }
    }

    /// <summary>
    /// Zero-based row in _itemSlotList of the slot being filled; added to _indexDelta to build the
    /// slot id when the chosen item is installed.
    /// </summary>
    private int _currentSelectedSlot = -1;
    /// <summary>
    /// Number of slot category buttons, matching the entries of _slotTypeList; OnEnable requires at
    /// least this many buttons.
    /// </summary>
    private const int SLOT_TYPE_COUNT = 7;

    /// <summary>
    /// Index of the open slot category, or -1 while the ship stats entry is shown; set by
    /// UpdateSlotListByCurrentSlotType and read by _indexDelta.
    /// </summary>
    private int _currentSelectedSlotType = -1;
    /// <summary>
    /// True while the picker lists equipment for an empty slot; it suppresses the bar refresh and
    /// the refuel and repair buttons, and SetCalculatorState clears it.
    /// </summary>
    private bool _itemSelecting = false;
    /// <summary>
    /// True while the picker lists hulls; EquipItem treats a pick in this state as a hull choice.
    /// </summary>
    private bool _shipSelecting = false;
    private bool _equipmentNeedUpdate = false;
    /// <summary>
    /// Type and size of the slot being filled, passed to ItemToSlotIsOk when filtering candidates
    /// and sent with the install request.
    /// </summary>
    private SlotTypeEnum _selectedSlotType = SlotTypeEnum.Empty;
    private int _selectedSlotSize = 0;
    /// <summary>
    /// Working copy of the ship in calculator mode, built by SetCalculatorState from the real ship
    /// or from a chosen hull.
    /// </summary>
    internal ShipBasic _blueprintsShip = null;

    /// <summary>
    /// Index 0 is the ship stats view and index i+1 belongs to category button i;
    /// SelectSlotTypeByIndex keeps a single flag set. The screen starts on the stats view.
    /// </summary>
    private List<bool> _isSlotTypeSelectingList = new List<bool> { true, false, false, false, false, false, false, false };
    /// <summary>
    /// Only its count is read here, to locate the last category button, which UpdateTab hides for
    /// hulls without an armor slot.
    /// </summary>
    private List<SlotTypeForView> _slotTypeList = new List<SlotTypeForView>()
    {
        SlotTypeForView.Drive, 
        SlotTypeForView.LifeSupportSystem, 
        SlotTypeForView.Sensor,
        SlotTypeForView.CPU,
        SlotTypeForView.External, 
        SlotTypeForView.Internal, 
        SlotTypeForView.Armor
    };

    /// <summary>
    /// Selected entry as reported by SelectEquipmentSlotByNumber: 0 is the hull, n &gt; 0 is row
    /// n-1 of _itemSlotList, -1 is nothing.
    /// </summary>
    private int _currentSelectedSlotId = -1;
    /// <summary>
    /// Slot counts per slot type for the current hull, refreshed by SetCalculatorState.
    /// </summary>
    private List<SqlAdapter.StaticValues.ItemSlot> _slots = new List<SqlAdapter.StaticValues.ItemSlot>();
    /// <summary>
    /// Rows of the open category, rebuilt by UpdateSlotListByCurrentSlotType and filled with
    /// installed equipment in UpdateTab; row index plus _indexDelta is the slot id.
    /// </summary>
    private List<SqlAdapter.StaticValues.ItemSlot> _itemSlotList = new List<SqlAdapter.StaticValues.ItemSlot>();
    /// <summary>
    /// Local copies of the static hull and equipment catalogs made by StartInit; the calculator
    /// pickers draw their candidates from them.
    /// </summary>
    private List<Item> _shipsList = new List<Item>();
    private List<Item> _itemsList = new List<Item>();
    private List<SqlAdapter.StaticValues.Slot> _slotsFreeCount;
    /// <summary>
    /// Hull type the slot layout, max armor and power grid are computed for: the real ship's type,
    /// or a hull picked in the calculator.
    /// </summary>
    private string _shipType = null;
    /// <summary>
    /// Set by EquipItem when a hull is picked; SetCalculatorState then replaces the blueprint with
    /// an empty ship of _shipType and clears it.
    /// </summary>
    private bool _newShipType = false;
    private int _currentSelectedItem = -1;
    /// <summary>
    /// Entries handed to the selection panel; OpenItemInfoPanel reads the highlighted one from it.
    /// </summary>
    private List<CommonItem> _currentItemList;

    public override FastUIType TabType
    {
        get { return FastUIType.Equipment; }
    }

    /// <summary>
    /// Order matters: OnEnable validates references, StartInit prepares the scroll view and
    /// catalogs, the seven category icons are loaded, and a forced UpdateTab draws the first state.
    /// SelectSlotTypeByIndex(0) changes nothing here because the stats entry is already selected.
    /// </summary>
    public override void InitTab(TabTitleButton tabTitleButton)
    {
        OnEnable();
        StartInit();

        SelectSlotTypeByIndex(0);

        for (int i = 0; i < SLOT_TYPE_COUNT; i++)
        {
            // Each button's sprite is named after the SlotTypeForView value with the same numeric
            // index.
            _slotTypeButtonList[i].SetAnotherImage(SpriteTypeEnum.Equipment, ((SlotTypeForView)i).ToString());
        }

        base.InitTab(tabTitleButton);
        // Forcing NeedUpdate makes the following call do the full reset at once instead of waiting
        // for Update.
        NeedUpdate = true;
        UpdateTab();
    }

    /// <summary>
    /// Works in two stages: NeedUpdate resets the hull and calculator state, then
    /// _equipmentNeedUpdate rebuilds rows, bars and buttons. SetCalculatorState always raises
    /// _equipmentNeedUpdate, so a full update flows into the second stage within the same call.
    /// </summary>
    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            _shipType = MainDataModel.PlayerShip.ShipType;
            _selectedSlotType = SlotTypeEnum.Empty;
            _selectedSlotSize = 0;
            // In calculator mode outside edit mode this passes true, which rebuilds the blueprint
            // from the real ship and drops calculator changes; edit mode passes false so its
            // placeholder blueprint is kept.
            SetCalculatorState(IsShipCalculator && !MainObjectScript.IsEditMode);
            SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, string.Format("Ship{0}", StaticValues.GetViewType(_shipType)), _shipTypeIcon);
        }
        if (_equipmentNeedUpdate)
        {
            _equipmentNeedUpdate = false;
            _shipEquipment = IsShipCalculator ? _blueprintsShip.UserShipEquipment : MainDataModel.PlayerShip.UserShipEquipment;
            // The last button belongs to the last category and is shown only when the hull's armor
            // slot size is above zero.
            _slotTypeButtonList[_slotTypeList.Count - 1].gameObject.SetActive((StaticValues.GetSlotSize(_shipType, SlotTypeEnum.Armor) > 0));
            _shipStatsButton.ChangeImageForState(_isSlotTypeSelectingList[0]);
            // Button i shows flag i+1, because flag 0 belongs to the stats button.
            for (int i = 0; i < _slotTypeButtonList.Count; i++)
            {
                _slotTypeButtonList[i].ChangeImageForState(_isSlotTypeSelectingList[i + 1]);
            }

            // Must run before the fill below: it sets _currentSelectedSlotType, on which
            // _indexDelta depends, and replaces _itemSlotList with empty rows. While the stats
            // entry is selected the list is left as it was.
            UpdateSlotListByCurrentSlotType();

            // Вычисляем слоты и заполняем их.
            if (_currentSelectedSlotType != -1)
            {
                var slotType = (SlotTypeForView)_currentSelectedSlotType;
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, slotType.ToString(), _slotTypeIcon);
                _slotTypeText.text = TextHelper.GetSlotUIText(slotType);

                var currentEquipments = _shipEquipment.Where(i => i.Item != null && IsEquipmentForSlotTypeForUIGroup(i.Item.Group, slotType)).ToList();
                var indexDelta = _indexDelta;
                for (var i = 0; i < currentEquipments.Count; i++)
                {
                    // Slot ids carry the category offset; e.g. with category 4 the delta is 4000
                    // and equipment with SlotId 4002 lands in row 2.
                    _itemSlotList[currentEquipments[i].SlotId - indexDelta].Equipment = currentEquipments[i];
                }
            }

            // Hands the rows to the scroll view, which draws each one through SetItemData.
            _scrollView.Refresh(_itemSlotList);
            // Bars and service buttons are not refreshed while a picker is open.
            if (!_itemSelecting && !_shipSelecting)
            {
                // Запись в строки прогресс баров значений мощьностей текущего корабля.
                var maxShield = StaticValues.GetMaxShield(_shipEquipment);
                // Maximums come from _shipEquipment, the blueprint's list in calculator mode,
                // while current values always come from the real ship. The shield bar is hidden
                // when the equipment gives no shield.
                PlayerShipShieldProgressBar.gameObject.SetActive(maxShield > 0);
                PlayerShipShieldProgressBar.SetNewValueText(maxShield, MainDataModel.PlayerShip.ShipCurrentValues.CurrentShield, "Щит");

                // Мощность батареи равна 0, то становится оранжевой.
                var maxEnergy = StaticValues.GetMaxEnergy(_shipEquipment);
                PlayerShipEnergyProgressBar.SetNewValueText(maxEnergy, MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy, "Батарея");
                PlayerShipEnergyProgressBar.SetIsErrorColor(maxEnergy == 0);

                // Мощность топлива равна 0, то становится оранжевой.
                var maxFuel = StaticValues.GetMaxFuel(_shipEquipment);
                PlayerShipFuelProgressBar.SetNewValueText(maxFuel, MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel, "Топливо");
                PlayerShipFuelProgressBar.SetIsErrorColor(maxFuel == 0);

                // Мощность брони равна 0 - становится оранжевой.
                var maxArmor = StaticValues.GetMaxArmor(_shipType, _shipEquipment);
                PlayerShipArmorProgressBar.SetNewValueText(maxArmor, MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor, "Броня");
                PlayerShipArmorProgressBar.SetIsErrorColor(maxArmor == 0);

                // Мощность CPU равна 0 или стастройки выше лимита - становится оранжевой.
                var maxCPU = StaticValues.GetMaxCPU(_shipEquipment);
                var currentCPU = StaticValues.GetCurrentCPU(_shipEquipment);
                _playerShipCPUProgressBar.SetNewValueText(maxCPU, currentCPU, "ЦПУ");
                // E.g. a CPU maximum of 10 with a load of 12 is flagged.
                _playerShipCPUProgressBar.SetIsErrorColor(maxCPU < currentCPU || maxCPU == 0);

                // Настройки выше лимита энергосети - становится оранжевой.
                var maxPowerGrid = StaticValues.GetMaxPowerGrid(_shipType);
                var minValue = StaticValues.GetCurrentMinimumPowerGrid(_shipEquipment);
                _playerShipPowerGridProgressBar.SetNewValueText(maxPowerGrid, minValue, "Энергосеть");
                // The grid limit depends on the hull type alone and the demand on the fitted
                // equipment; e.g. a limit of 50 with a demand of 60 is flagged.
                _playerShipPowerGridProgressBar.SetIsErrorColor(maxPowerGrid < minValue);

                // Launch is offered only while docked at a station.
                _launchButton.ChangeActiveState(MainDataModel.CurrentCharacter.InStation, "Пуск", string.Empty);

                // Refuel and repair need all of: no edit mode, docked, the real ship rather than
                // the blueprint, and no open equipment picker; each then also needs something to
                // restore.
                var refuelRepairButtnsState = !MainObjectScript.IsEditMode && MainDataModel.CurrentCharacter.InStation && !IsShipCalculator && !_itemSelecting;
                _refuelButton.ChangeActiveState(refuelRepairButtnsState && maxFuel > MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel, "Заправка", _refuelValue + " кр.");
                _repairButton.ChangeActiveState(refuelRepairButtnsState && maxArmor > MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor, "Ремонт", _repairValue + " кр.");
            }
        }
    }

    /// <summary>
    /// Turns a row index into a slot id: category index times 1000, e.g. category 2 row 3 is slot
    /// 2003. It is -1000 while the stats entry is selected, so it is only meaningful once a
    /// category is open.
    /// </summary>
    private int _indexDelta
    {
        get
        {
            return _currentSelectedSlotType * 1000;
        }
    }

    /// <summary>
    /// Unity calls this when the component is enabled, and InitTab calls it again directly. Any
    /// missing reference disables the component, which also stops Update from driving refreshes;
    /// Unity's boolean test on objects treats unassigned or destroyed references as false.
    /// </summary>
    private void OnEnable()
    {
        if (!PlayerShipArmorProgressBar)
        {
            Debug.Log("PlayerShipArmorProgressBar is not set.");
            enabled = false;
        }
        if (!PlayerShipShieldProgressBar)
        {
            Debug.Log("PlayerShipShieldProgressBar is not set.");
            enabled = false;
        }
        if (!PlayerShipEnergyProgressBar)
        {
            Debug.Log("PlayerShipEnergyProgressBar is not set.");
            enabled = false;
        }
        if (!PlayerShipFuelProgressBar)
        {
            Debug.Log("PlayerShipFuelProgressBar is not set.");
            enabled = false;
        }
        if (!_playerShipCPUProgressBar)
        {
            Debug.Log("_playerShipCPUProgressBar is not set.");
            enabled = false;
        }
        if (!_playerShipPowerGridProgressBar)
        {
            Debug.Log("_playerShipPowerGridProgressBar is not set.");
            enabled = false;
        }
        // At least SLOT_TYPE_COUNT buttons are needed because InitTab indexes buttons 0 to 6.
        if (_slotTypeButtonList == null || _slotTypeButtonList.Count < SLOT_TYPE_COUNT)
        {
            Debug.Log("_slotTypeButtonList is not set.");
            enabled = false;
        }
        if (!_selectedSlotTypePanel)
        {
            Debug.Log("_selectedSlotTypePanel is not set.");
            enabled = false;
        }
        if (!_refuelButton)
        {
            Debug.Log("_refuelButton is not set.");
            enabled = false;
        }
        if (!_repairButton)
        {
            Debug.Log("_repairButton is not set.");
            enabled = false;
        }
        if (!_launchButton)
        {
            Debug.Log("_launchButton is not set.");
            enabled = false;
        }
        if (!_shipStatsButton)
        {
            Debug.Log("_shipsStatsButton is not set.");
            enabled = false;
        }
    }
    /// <summary>
    /// The scroll view gets SetItemData as its row builder plus the normal and selected row
    /// prefabs. In edit mode a RookieShip with no equipment and a new Character, also stored as the
    /// current character, is created and the screen starts in calculator mode.
    /// </summary>
    private void StartInit()
    {
        _scrollView.Init(SetItemData, true, _listItemPrefab.gameObject, null, _listSelectedItemPrefab.gameObject);

        foreach (var item in StaticValues.ShipStatic)
        {
            _shipsList.Add(item);
        }

        foreach (var item in StaticValues.EquipmentStatic)
        {
            _itemsList.Add(item);
        }

        if (MainObjectScript.IsEditMode)
        {
            MainDataModel.PlayerShip = new ShipBasic(
                new Ship()
                {
                    Type = "RookieShip",
                    UserShipEquipment = new List<ShipEquipment>()
                },
                MainDataModel.CurrentCharacter = new Character(),
                false,
                false);
            SetCalculatorState(true);

            NeedUpdate = true;
        }
    }

    /// <summary>
    /// Unity's per-frame hook; since UpdateTab clears the flag it handled, each request causes a
    /// single refresh.
    /// </summary>
    private void Update()
    {
        if (NeedUpdate || _equipmentNeedUpdate)
        {
            UpdateTab();
        }
    }

    /// <summary>
    /// Decides whether equipment of a group belongs in a category's rows; the internal and external
    /// categories accept several groups, decided by StaticValues. Any other category matches
    /// nothing.
    /// </summary>
    private bool IsEquipmentForSlotTypeForUIGroup(ItemGroupEnum itemGroup, SlotTypeForView slotType)
    {
        switch (slotType)
        {
            case SlotTypeForView.Armor:
                return itemGroup == ItemGroupEnum.Armor;
            case SlotTypeForView.Drive:
                return itemGroup == ItemGroupEnum.Drive;
            case SlotTypeForView.LifeSupportSystem:
                return itemGroup == ItemGroupEnum.LifeSupportSystem;
            case SlotTypeForView.Sensor:
                return itemGroup == ItemGroupEnum.Sensor;
            case SlotTypeForView.CPU:
                return itemGroup == ItemGroupEnum.CPU;
            case SlotTypeForView.Internal:
                return StaticValues.IsInternalEquipment(itemGroup);
            case SlotTypeForView.External:
                return StaticValues.IsExternalEquipment(itemGroup);
            default:
                return false;
        }
    }

    /// <summary>
    /// Sprite name for an empty slot. Listed slot types use their own name; others are matched by
    /// lowercase substring, e.g. SlotS3 becomes "slots3" and gets the cargo slot picture, Weapon2
    /// becomes "weapon2" and gets the laser weapon picture; anything else falls back to
    /// "EmptySlot".
    /// </summary>
    private string GetEmptySlotNameForPicture(SlotTypeEnum slotType)
    {
        switch (slotType)
        {
            case SlotTypeEnum.RigSlot:
            case SlotTypeEnum.Drive:
            case SlotTypeEnum.Sensor:
            case SlotTypeEnum.LifeSupportSystem:
            case SlotTypeEnum.Armor:
            case SlotTypeEnum.CPU:
                return slotType.ToString();
            default:
                if (slotType.ToString().ToLower().Contains("slots"))
                {
                    return ItemGroupEnum.CargoSlot.ToString();
                }
                if (slotType.ToString().ToLower().Contains("weapon"))
                {
                    return ItemGroupEnum.LaserWeapon.ToString();
                }
                return "EmptySlot";
        }
    }

    /// <summary>
    /// Derives the open category from the flag list (flag index minus one) and builds a new row
    /// list for it. Single-slot categories get one row whose Size is the count returned for that
    /// slot type; external and internal categories get one row per slot, ordered by tier, with Size
    /// equal to the tier.
    /// </summary>
    private void UpdateSlotListByCurrentSlotType()
    {
        var slotTypeSelected = _isSlotTypeSelectingList.FindIndex((bool i) => i) - 1;
        _currentSelectedSlotType = slotTypeSelected < 0 ? -1 : slotTypeSelected;
        if (slotTypeSelected > -1)
        {
            var currentSelectedType = (SlotTypeForView)slotTypeSelected;
            _itemSlotList = new List<SqlAdapter.StaticValues.ItemSlot>();
            switch (currentSelectedType)
            {
                case SlotTypeForView.Drive:
                    _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                    {
                        Size = StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Drive),
                        Type = SlotTypeEnum.Drive
                    });
                    break;
                case SlotTypeForView.LifeSupportSystem:
                    _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                    {
                        Size = StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.LifeSupportSystem),
                        Type = SlotTypeEnum.LifeSupportSystem
                    });
                    break;
                case SlotTypeForView.Sensor:
                    _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                    {
                        Size = StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Sensor),
                        Type = SlotTypeEnum.Sensor
                    });
                    break;
                case SlotTypeForView.CPU:
                    _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                    {
                        Size = StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.CPU),
                        Type = SlotTypeEnum.CPU
                    });
                    break;
                case SlotTypeForView.Armor:
                    _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                    {
                        Size = StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Armor),
                        Type = SlotTypeEnum.Armor
                    });

                    break;
                case SlotTypeForView.External:
                    // Rows are appended tier by tier, so row positions, and therefore slot ids,
                    // depend on this order; e.g. two Weapon1 slots and one Weapon2 slot give rows
                    // 0 and 1 of size 1 and row 2 of size 2.
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Weapon1); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 1,
                            Type = SlotTypeEnum.Weapon1
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Weapon2); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 2,
                            Type = SlotTypeEnum.Weapon2
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Weapon3); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 3,
                            Type = SlotTypeEnum.Weapon3
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Weapon4); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 4,
                            Type = SlotTypeEnum.Weapon4
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.Weapon5); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 5,
                            Type = SlotTypeEnum.Weapon5
                        });
                    }
                    break;
                case SlotTypeForView.Internal:
                    // Same tier ordering for internal slots, from SlotS1 up to SlotS9.
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS1); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 1,
                            Type = SlotTypeEnum.SlotS1,
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS2); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 2,
                            Type = SlotTypeEnum.SlotS2,
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS3); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 3,
                            Type = SlotTypeEnum.SlotS3,
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS4); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 4,
                            Type = SlotTypeEnum.SlotS4
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS5); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 5,
                            Type = SlotTypeEnum.SlotS5
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS6); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 6,
                            Type = SlotTypeEnum.SlotS6
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS7); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 7,
                            Type = SlotTypeEnum.SlotS7
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS8); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 8,
                            Type = SlotTypeEnum.SlotS8
                        });
                    }
                    for (int i = 0; i < StaticValues.GetSlotCountByType(_shipType, SlotTypeEnum.SlotS9); i++)
                    {
                        _itemSlotList.Add(new SqlAdapter.StaticValues.ItemSlot()
                        {
                            Size = 9,
                            Type = SlotTypeEnum.SlotS9
                        });
                    }
                    break;
            }
        }
    }

    // Выбирает отображаемый в ScrollView слот.
    public void SelectEquipmentSlotByNumber(int slotNumber)
    {
        // Rows are numbered from 1 with 0 meaning the hull, as EquipOrUnequipFromSlot and
        // OpenItemInfoPanel read it.
        _currentSelectedSlotId = slotNumber;
        Debug.Log(_currentSelectedSlotId);
        _equipmentNeedUpdate = true;
        UpdateTab();
    }

    // Выбирает отображаемый в ScrollView тип слота и открывает обвязку SlotTypePanel.
    public void SelectSlotTypeByIndex(int slotTypeIndex)
    {
        // Index 0 is the stats view and 1 to 7 the categories; asking for the entry already
        // selected does nothing, and an index outside 0 to 7 throws from the list indexer. In the
        // calculator, raising NeedUpdate would lead UpdateTab to call SetCalculatorState(true) and
        // rebuild the blueprint from the real ship, so SetCalculatorState(false) is used instead.
        var indexOfSelected = _isSlotTypeSelectingList.FindIndex((bool i) => i);
        if (indexOfSelected != -1 && indexOfSelected != slotTypeIndex)
        {
            _isSlotTypeSelectingList[indexOfSelected] = false;
            _isSlotTypeSelectingList[slotTypeIndex] = true;
            _selectedSlotTypePanel.gameObject.SetActive(slotTypeIndex != 0);
            // В калькуляторе проект (корпус и оборудование) сохраняется при смене типа слота.
            if (IsShipCalculator)
                SetCalculatorState(false);
            else
                NeedUpdate = true;
            _equipmentNeedUpdate = true;
        }
    }

    // Выбирает отображаемый в ScrollView слот для его обвязки.
    public void EquipOrUnequipFromSlot()
    {
        // A positive id addresses row id-1: an installed item is removed, an empty slot opens the
        // equipment picker. Id 0 in calculator mode opens the hull picker; any other value does
        // nothing.
        if (_currentSelectedSlotId > 0)
        {
            var currentItemSlot = _itemSlotList.ElementAtOrDefault(_currentSelectedSlotId - 1);
            if (currentItemSlot != null && currentItemSlot.Equipment != null)
            {
                if (IsShipCalculator)
                {
                    // The blueprint entry is matched by item name, not by slot, so with two
                    // identical items the last matching entry in the list is removed.
                    var currentSlotEquipment = _blueprintsShip.UserShipEquipment.LastOrDefault((item) => item.Item != null && item.Item.Name == currentItemSlot.Equipment.Item.Name);
                    if (currentSlotEquipment != null && currentSlotEquipment.Item != null)
                    {
                        _blueprintsShip.UserShipEquipment.Remove(currentSlotEquipment);
                        _equipmentNeedUpdate = true;
                    }
                }
                else
                {
                    // In real mode the server is asked to move the item to storage, with the slot
                    // id rebuilt as row plus _indexDelta; _equipmentNeedUpdate is not raised in
                    // this branch.
                    MainController.AppServerClient.send(CommandEnum.ItemFromEquipToStorage,
                        new ShipEquipment()
                        {
                            Item = currentItemSlot.Equipment.Item,
                            SlotId = _currentSelectedSlotId - 1 + _indexDelta
                        });
                }
            }
            else if (currentItemSlot != null)
            {
                // Remembers which slot is being filled; EquipItem and SetCalculatorState read
                // these after the picker returns.
                _itemSelecting = true;
                _currentSelectedSlot = _currentSelectedSlotId - 1;
                _selectedSlotType = currentItemSlot.Type;
                _selectedSlotSize = currentItemSlot.Size;
                if (!IsShipCalculator)
                {
                    try
                    {
                        // Candidates are station storage entries whose name matches a catalog item
                        // that fits this slot's size and type. If the query throws, the error is
                        // logged and the picker opens with the previous _currentItemList.
                        _currentItemList = MainDataModel.CurrentStationStorage.Where((st) => st.ItemName != null &&
                            StaticValues.EquipmentStatic.FirstOrDefault((equipment) => equipment.Name == st.ItemName) != null && StaticValues.ItemToSlotIsOk(StaticValues.EquipmentStatic.FirstOrDefault((equipment) => equipment.Name == st.ItemName).ItemEquipment.Size, _selectedSlotSize, StaticValues.EquipmentStatic.FirstOrDefault((equipment) => equipment.Name == st.ItemName).Group, _selectedSlotType)).ToList();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Error " + ex.Message);
                    }
                }
                else
                {
                    if (_itemSelecting)
                    {
                        // The calculator offers every catalog item that fits the slot, each with a
                        // count of 1, whatever is in storage.
                        _currentItemList = new List<CommonItem>();
                        foreach (var item in _itemsList.Where((item) => StaticValues.ItemToSlotIsOk(item.ItemEquipment.Size, _selectedSlotSize, item.Group, _selectedSlotType)))
                        {
                            _currentItemList.Add(new CommonItem()
                                {
                                    ItemName = item.Name,
                                    Count = 1
                                });
                        }
                    }
                }

                ((SelectItemListUI)ViewGlobalController.SelectItemView).InitPanel(
                    (item) => EquipItem(item),
                    _currentItemList,
                    string.Format("Выбор оборудования для установки {0}", IsShipCalculator ? "из списка." : "со склада."),
                    "Установить оборудование",
                    SpriteTypeEnum.Equipment,
                    "Предметов",
                    IsShipCalculator);
                // The picked entry is passed back to EquipItem, which finishes the selection.
                ViewGlobalController.SelectItemView.SetActive(true);
            }
        }
        else if (IsShipCalculator && _currentSelectedSlotId == 0)
        {
            // Every catalog hull is offered with a count of 1; _shipSelecting makes EquipItem
            // treat the pick as a hull.
            _currentItemList = new List<CommonItem>();
            foreach (var item in _shipsList)
            {
                _currentItemList.Add(new CommonItem()
                    {
                        ItemName = item.Name,
                        Count = 1
                    });
            }
            _shipSelecting = true;

            ((SelectItemListUI)ViewGlobalController.SelectItemView).InitPanel(
                (item) => EquipItem(item),
                _currentItemList,
                string.Format("Выбор корпуса корабля из списка."),
                "Выбрать корпус",
                SpriteTypeEnum.Ship,
                "Кораблей",
                IsShipCalculator);
            ViewGlobalController.SelectItemView.SetActive(true);
        }
    }

    /// <summary>
    /// Arms the self-destruct countdown: a reference time one second ahead, the timer reset to
    /// SelfDestructDelta, the game state switched, the in-space view opened, and InitTimer raised
    /// last.
    /// </summary>
    public void SelfDestruct()
    {
        SelfDestructUIViewLogic.SelfDestructTimerPlus = Time.time + 1;
        SelfDestructUIViewLogic.SelfDestructTimer = SelfDestructUIViewLogic.SelfDestructDelta;
        MainController.GameState = GameStateEnum.SelfDestruct;
        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.InSpaceView);
        SelfDestructUIViewLogic.InitTimer = true;
    }

    /// <summary>
    /// Applies pending calculator choices and refreshes the slot data. True turns calculator mode
    /// on and copies the real ship into a new blueprint; false does not turn it off but keeps the
    /// current mode, so it serves as the commit step after a pick. A picked hull replaces the
    /// blueprint with an empty ship, a picked item is added at the slot being filled.
    /// </summary>
    public void SetCalculatorState(bool newState)
    {
        if (newState)
        {
            IsShipCalculator = newState;
            if (IsShipCalculator)
            {
                _newItem = null;
                // A new list, so adding or removing blueprint entries leaves the real ship's list
                // untouched.
                var shipEquipment = new List<ShipEquipment>();
                foreach (var item in MainDataModel.PlayerShip.UserShipEquipment)
                {
                    shipEquipment.Add(item);
                }
                _blueprintsShip = new ShipBasic()
                {
                    ShipType = MainDataModel.PlayerShip.ShipType,
                    UserShipEquipment = shipEquipment
                };
            }
        }

        if (IsShipCalculator)
        {
            if (_newShipType)
            {
                // A chosen hull starts an empty blueprint, and the else below means a pending item
                // is not added in the same call.
                _blueprintsShip = new ShipBasic { ShipType = _shipType };
            }
            else if (_newItem != null)
            {
                var itemEquipment = StaticValues.EquipmentStatic.FirstOrDefault((i) => i.Name == _newItem.ItemName);
                if (itemEquipment != null)
                {
                    // Stored with slot id row plus _indexDelta, the same encoding UpdateTab
                    // decodes.
                    _blueprintsShip.UserShipEquipment.Add(new ShipEquipment{
                        Item = itemEquipment,
                        SlotId = _currentSelectedSlot + _indexDelta
                    });
                }
                else
                {
                    Debug.LogError("Не найден предмет!");
                }
            }
        }
        else
        {
            // Outside calculator mode the hull always follows the real ship.
            _shipType = MainDataModel.PlayerShip.ShipType;
        }
        // Pending choices and picker states are cleared on every call, so each pick is applied at
        // most once.
        _newShipType = false;
        _newItem = null;
        _itemSelecting = false;
        _shipSelecting = false;
        // Создание слотов.
        _slots = StaticValues.GetSlotTypeCountByShipType(IsShipCalculator ? _blueprintsShip.ShipType : MainDataModel.PlayerShip.ShipType);
        // The next UpdateTab recomputes rows, bars and buttons for the new state.
        _equipmentNeedUpdate = true;
    }

    /// <summary>
    /// Disables the button at once so it cannot be pressed again before the next refresh. With too
    /// little money an alert is queued whose first button sends the refuel; otherwise it is sent
    /// directly. Either way the amount is read at sending time.
    /// </summary>
    public void Refuel()
    {
        _refuelButton.ChangeActiveState(false, "Заправка", "0 кр.");
        if (_refuelValue > MainDataModel.Wallet)
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = "Малое кол-во денег на счете",
                Text = "Заправка будет совершена, но на вашем счете будет отрицательный баланс. Вы сможете совершать некоторые операции по техническому обслуживанию в долг, но большинство рыночных операций будет заблокировано.",
                FirstButtonAction = RefuelSend
            });
        }
        else
        {
            RefuelSend();
        }
    }

    private void RefuelSend()
    {
        MainController.AppServerClient.send(CommandEnum.Refill, _refuelValue);
    }

    /// <summary>
    /// Same flow as Refuel, for the missing armor.
    /// </summary>
    public void Repair()
    {
        _repairButton.ChangeActiveState(false, "Ремонт", "0 кр.");
        if (_repairValue > MainDataModel.Wallet)
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = "Малое кол-во денег на счете",
                Text = "Ремонт будет совершен, но на вашем счете будет отрицательный баланс. Вы сможете совершать некоторые операции по техническому обслуживанию в долг, но большинство рыночных операций будет заблокировано.",
                FirstButtonAction = RepairSend
            });
        }
        else
        {
            RepairSend();
        }
    }

    private void RepairSend()
    {
        MainController.AppServerClient.send(CommandEnum.RepairArmor, _repairValue);
    }

    /// <summary>
    /// Row builder the scroll view calls for each index. An empty row shows "empty slot" with its
    /// size and a picture by slot type; a filled row shows the item name and its group picture.
    /// Button 1 installs into an empty slot, button 0 shows item info and button 2 removes; install
    /// and remove are offered only while docked.
    /// </summary>
    private void SetItemData(int index, GameObject listUIItem)
    {
        var equipmentSlotUI = listUIItem.GetComponent<EquipmentSlotUI>();
        if (equipmentSlotUI == null)
        {
            Debug.LogError("equipmentSlotUI not found");
            return;
        }
        equipmentSlotUI.InitItem(
            () => Click(index),
            _itemSlotList[index].Equipment == null ? "Пустой слот" : _itemSlotList[index].Equipment.ItemName,
            _itemSlotList[index].Equipment == null ? "Размер: " + _itemSlotList[index].Size : _itemSlotList[index].Equipment.ItemName,
            SpriteTypeEnum.Equipment,
            _itemSlotList[index].Equipment == null || _itemSlotList[index].Equipment.Item == null ? GetEmptySlotNameForPicture(_itemSlotList[index].Type) : _itemSlotList[index].Equipment.Item.Group.ToString(),
            _itemSlotList[index].Equipment != null);
        if (equipmentSlotUI.WithButtons)
        {
            if (_itemSlotList[index].Equipment == null)
            {
                if (MainDataModel.CurrentCharacter.InStation)
                {
                    equipmentSlotUI.SetButton(1, () => EquipItem(index));
                }
            }
            else
            {
                equipmentSlotUI.SetButton(0, () => GetItemInfo(index));
                if (MainDataModel.CurrentCharacter.InStation)
                {
                    equipmentSlotUI.SetButton(2, () => UnEquipItem(index));
                }
            }
        }

    }

    private void Click(int index)
    {
        // Marks this row as the open entry in the scroll view.
        _scrollView.SetSelectedOpenItem(_itemSlotList, index);
    }

    /// <summary>
    /// Row-button variant of the picker, with an index that is already zero-based. Unlike
    /// EquipOrUnequipFromSlot it always draws candidates from station storage, even in calculator
    /// mode.
    /// </summary>
    private void EquipItem(int index)
    {
        _itemSelecting = true;
        _selectedSlotType = _itemSlotList[index].Type;
        _selectedSlotSize = _itemSlotList[index].Size;
        _currentSelectedSlot = index;
        _currentItemList = MainDataModel.CurrentStationStorage.Where((st) => st.ItemName != null &&
            StaticValues.EquipmentStatic.FirstOrDefault((equipment) => equipment.Name == st.ItemName) != null && StaticValues.ItemToSlotIsOk(StaticValues.EquipmentStatic.FirstOrDefault((equipment) => equipment.Name == st.ItemName).ItemEquipment.Size, _selectedSlotSize, StaticValues.EquipmentStatic.FirstOrDefault((equipment) => equipment.Name == st.ItemName).Group, _selectedSlotType)).ToList();

        ((SelectItemListUI)ViewGlobalController.SelectItemView).InitPanel(
            (item) => EquipItem(item),
            _currentItemList,
            string.Format("Выбор оборудования для установки {0}", IsShipCalculator ? "из списка." : "со склада."),
            "Установить оборудование",
            SpriteTypeEnum.Equipment,
            "Предметов",
            IsShipCalculator);
        ViewGlobalController.SelectItemView.SetActive(true);
    }

    private void UnEquipItem(int index)
    {
        // Asks the server to move the row's item to storage under slot id row plus _indexDelta;
        // only filled rows get this button.
        MainController.AppServerClient.send(CommandEnum.ItemFromEquipToStorage, new ShipEquipment()
        {
            Item = _itemSlotList[index].Equipment.Item,
            SlotId = index + _indexDelta
        });
    }

    private void GetItemInfo(int index)
    {
        if (_itemSlotList[index].Equipment != null)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item, _itemSlotList[index].Equipment.ItemName);
            ViewGlobalController.InfoPanelView.SetActive(true);
        }
    }

    /// <summary>
    /// Shows info for, in order: the highlighted entry of an open item or hull picker, the item in
    /// the selected row, or the hull when id 0 is selected; otherwise no panel opens.
    /// </summary>
    public void OpenItemInfoPanel()
    {
        if (_itemSelecting && _currentSelectedItem > -1)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item, _currentItemList[_currentSelectedItem].ItemName);
        }
        else if (_shipSelecting && _currentSelectedItem > -1)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Ship, _currentItemList[_currentSelectedItem].ItemName);
        }
        else
        {
            // ElementAtOrDefault yields null for an out-of-range index such as -2 when nothing is
            // selected, and the null-conditional access stops there, so the case falls through.
            if (_itemSlotList.ElementAtOrDefault(_currentSelectedSlotId - 1)?.Equipment != null)
            {
                ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item, _itemSlotList[_currentSelectedSlotId - 1].Equipment.ItemName);
            }
            else if (_currentSelectedSlotId == 0)
            {
                ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Ship, _shipType);
            }
            else
            {
                return;
            }
        }
        ViewGlobalController.InfoPanelView.SetActive(true);
    }

    /// <summary>
    /// Item picked in calculator mode, waiting for SetCalculatorState to add it to the blueprint.
    /// </summary>
    private CommonItem _newItem;

    /// <summary>
    /// Picker callback. A null pick clears the pending item. An equipment pick in real mode sends
    /// the install request with slot id, type and size; in calculator mode it is stored as pending.
    /// Any other pick is treated as a hull, looked up by name, and its type stored. The final
    /// SetCalculatorState(false) applies the pending choice and closes the selection state.
    /// </summary>
    private void EquipItem(CommonItem selectedItem)
    {
        if (selectedItem == null)
        {
            _newItem = null;
        }
        else if (_itemSelecting)
        {
            if (!IsShipCalculator)
            {
                var shipEquipment = new EquipmentSlot
                {
                    SlotId = _currentSelectedSlot + _indexDelta,
                    SlotType = _selectedSlotType,
                    SlotSize = _selectedSlotSize,
                    Item = new Item()
                    {
                        Name = selectedItem.ItemName
                    }
                };
                MainController.AppServerClient.send(CommandEnum.ItemFromStorageToEquip, shipEquipment);
            }
            else
            {
                _newItem = selectedItem;
            }
        }
        else
        {
            var currentShip = StaticValues.ShipStatic.FirstOrDefault((s) => s.Name == selectedItem.ItemName);
            if (currentShip != null)
            {
                // The hull type is taken from ItemShipValue.ItemShipName rather than from the
                // catalog entry's name.
                _shipType = currentShip.ItemShipValue.ItemShipName;
                _newShipType = true;
            }
            else
            {
                Debug.LogError("Корабль не найден.");
            }
        }
        SetCalculatorState(false);
    }
}
