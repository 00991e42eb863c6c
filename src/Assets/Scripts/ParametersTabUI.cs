/*
 * Defines the row record used by the parameter and needed-skill tabs, and the tab that lists an
 * item's numeric parameters. UpdateTab rebuilds the rows from static data for ObjectName and
 * refreshes the ListUI. The ListUI then binds each row to a ParametersItemUI through
 * SetListItemData. InitTab checks references, registers the binder and runs a first rebuild. Later
 * rebuilds run from Update when NeedUpdate is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System;

/// <summary>
/// One list row holds a parameter type and a display value. It also holds a level, which
/// skill-requirement rows compare against the user's skill level.
/// </summary>
internal class InfoParameterItem
{
    internal InfoParameterType Type;
    internal string Value;
    internal int Level;

    internal InfoParameterItem(InfoParameterType type, string value = "", int level = 0)
    {
        Type = type;
        Value = value;
        Level = level;
    }
}

internal class ParametersTabUI : TabUI
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;

    /// <summary>
    /// Holds what was last given to Refresh, since rows are bound by index into it.
    /// </summary>
    private List<InfoParameterItem> _parametersList = new List<InfoParameterItem>();

    internal string ObjectName = string.Empty;

    public override FastUIType TabType => FastUIType.InfoParameters;

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // References are checked and the row binder registered before the base tab setup and the
        // first rebuild.
        OnEnable();
        StartInit();

        base.InitTab(tabTitleButton);

        UpdateTab();
    }

    public override void UpdateTab()
    {
        NeedUpdate = false;

        _parametersList = new List<InfoParameterItem>();
        var item = SqlAdapter.StaticValues.GetItemFromStaticData(ObjectName);
        if (item == null)
        {
            Debug.LogError("Предмет не найден.");
        }
        else
        {
            SetParameters(item.Group, item);

            // A found item with no listed parameters gets one Empty row carrying a message
            // instead.
            if (_parametersList.Count == 0)
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Empty, "Не найдено параметров.", 0));
            }
        }

        _scrollView.Refresh(_parametersList);
    }

    private void OnEnable()
    {
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            this.enabled = false;
        }

        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }
    }

    private void StartInit()
    {
        _scrollView.Init(SetListItemData, true, _listItemPrefab.gameObject);
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            UpdateTab();
        }
    }

    private void SetListItemData(int index, GameObject listUIItem)
    {
        // The row prefab must carry ParametersItemUI. Without it, the row is left unfilled and an
        // error is logged.
        ParametersItemUI ratingItemUI = listUIItem.GetComponent<ParametersItemUI>();
        if (ratingItemUI == null)
        {
            Debug.LogError("ratingItemUI not found");
            return;
        }

        ratingItemUI.Init(_parametersList[index].Type, _parametersList[index].Value);
    }

    private void SetParameters(SqlAdapter.ItemGroupEnum group, SqlAdapter.Item item)
    {
        // Ship equipment first gets a row saying whether it is external or internal. Armor and
        // rig-slot groups count as external here even when the external-equipment test does not
        // include them.
        if (SqlAdapter.StaticValues.IsEquipmentForShipByGroup(group))
        {
            if (SqlAdapter.StaticValues.IsExternalEquipment(group)
                || group == SqlAdapter.ItemGroupEnum.Armor
                || group == SqlAdapter.ItemGroupEnum.RigSlot)
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.IsExternalEquipment));
            }
            else
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.IsInternalEquipment));
            }

            // An equipment group without equipment data shows only the external or internal row.
            if (item.ItemEquipment != null)
            {
                // Only CPU modules show the CPU they provide, which is taken from the equipment's
                // Value.
                if (group == SqlAdapter.ItemGroupEnum.CPU)
                {
                    _parametersList.Add(new InfoParameterItem(InfoParameterType.CPU, item.ItemEquipment.Value.ToString()));
                }
                // Requirements and timings appear only when above zero. A module with CPU 0 and
                // power grid 40 shows the power-grid row but no CPU row.
                if (item.ItemEquipment.CPU > 0)
                {
                    _parametersList.Add(new InfoParameterItem(InfoParameterType.NeededCPU, item.ItemEquipment.CPU.ToString()));
                }
                if (item.ItemEquipment.PowerGrid > 0)
                {
                    _parametersList.Add(new InfoParameterItem(InfoParameterType.NeededPowerGrid, item.ItemEquipment.PowerGrid.ToString()));
                }
                if (item.ItemEquipment.EnergyNeed > 0)
                {
                    _parametersList.Add(new InfoParameterItem(InfoParameterType.NeededEnergyForRun, item.ItemEquipment.EnergyNeed.ToString()));
                }
                if (item.ItemEquipment.WorkingTime > 0)
                {
                    _parametersList.Add(new InfoParameterItem(InfoParameterType.WorkingTime, item.ItemEquipment.WorkingTime.ToString()));
                }
                if (item.ItemEquipment.Cooldown > 0)
                {
                    _parametersList.Add(new InfoParameterItem(InfoParameterType.Cooldown, item.ItemEquipment.Cooldown.ToString()));
                }
                // Volume and slot size are always listed for equipment, even when zero.
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Volume, item.Volume.ToString()));
                _parametersList.Add(new InfoParameterItem(InfoParameterType.SlotLevel, item.ItemEquipment.Size.ToString()));
            }
        }
        else if (item.ItemShipValue != null)
        {
            // Non-equipment items with ship data list their maximum power grid and signature. Any
            // other item adds no rows here and falls back to the placeholder.
            _parametersList.Add(new InfoParameterItem(InfoParameterType.PowerGrid, item.ItemShipValue.MaxPowerGrid.ToString()));
            _parametersList.Add(new InfoParameterItem(InfoParameterType.Signature, item.ItemShipValue.Signature.ToString()));
        }
    }

}
