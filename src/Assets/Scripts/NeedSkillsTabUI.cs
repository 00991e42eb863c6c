/*
 * Lists the skills and levels an item needs, marking each as learned or not for the current user.
 * UpdateTab rebuilds the row list from static data and passes it to the ListUI, which calls
 * SetListItemData for each row with an index into that list. InitTab checks the serialized
 * references, registers the row binder and runs a first rebuild. Later rebuilds run from Update
 * whenever NeedUpdate is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System;
using System.Linq;

internal class NeedSkillsTabUI : TabUI
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;

    /// <summary>
    /// Rows read this list by index, so it holds exactly what was last passed to Refresh.
    /// </summary>
    private List<InfoParameterItem> _parametersList = new List<InfoParameterItem>();

    internal string ObjectName = string.Empty;

    public override FastUIType TabType => FastUIType.InfoNeedSkills;

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // OnEnable is called directly so that missing references are logged, and the component
        // disabled, before StartInit uses them.
        OnEnable();
        StartInit();

        base.InitTab(tabTitleButton);

        UpdateTab();
    }

    public override void UpdateTab()
    {
        NeedUpdate = false;

        // A fresh list is built each time, so rows from the previously shown item do not remain.
        _parametersList = new List<InfoParameterItem>();
        var item = SqlAdapter.StaticValues.GetItemFromStaticData(ObjectName);
        // When the item is missing, the list stays empty and the view is refreshed to zero rows.
        if (item == null)
        {
            Debug.LogError("Предмет не найден.");
        }
        else
        {
            SetParameters(item.Group, item);

            // A found item with no requirements gets one Empty row with a message, so the view is
            // not left blank.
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
        // Registers SetListItemData as the callback that fills each row created from the prefab.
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
        ParametersItemUI ratingItemUI = listUIItem.GetComponent<ParametersItemUI>();
        if (ratingItemUI == null)
        {
            Debug.LogError("ratingItemUI not found");
            return;
        }

        // Skills are matched by exact name. A skill counts as learned when the user's level is at
        // least the required one: level 3 against a requirement of 2 is learned, level 1 against 2
        // is not.
        var skillPlayerHave = MainDataModel.UserSkills.FirstOrDefault(s => s.SkillName == _parametersList[index].Value);
        bool skillIsLearned = skillPlayerHave != null && skillPlayerHave.Level >= _parametersList[index].Level;

        // The placeholder row passes its message through unformatted and is drawn with the learned
        // check mark.
        if (_parametersList[index].Type == InfoParameterType.Empty)
        {
            ratingItemUI.InitSkill(_parametersList[index].Value, true);
        }
        else
        {
            string text = TextHelper.GetNeededSkillFormat(_parametersList[index].Value, _parametersList[index].Level);
            ratingItemUI.InitSkill(text, skillIsLearned);
        }
    }

    /// <summary>
    /// Reads up to three skill requirements from the first data block that is present, checked in
    /// this order: equipment, ore, production scheme, ship, skill. Ore contributes no rows, and
    /// later blocks are ignored once one matches.
    /// </summary>
    private void SetParameters(SqlAdapter.ItemGroupEnum group, SqlAdapter.Item item)
    {
        if (item.ItemEquipment != null)
        {
            // A requirement is added only when its name is non-empty. Its level is used exactly as
            // stored.
            if (!string.IsNullOrEmpty(item.ItemEquipment.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemEquipment.PrimarySkill, item.ItemEquipment.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemEquipment.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemEquipment.SecondarySkill, item.ItemEquipment.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemEquipment.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemEquipment.TertiarySkill, item.ItemEquipment.TertiarySkillLevel));
            }
        }
        else if (item.ItemOre != null)
        {
        }
        else if (item.ItemProductionScheme != null)
        {
            if (!string.IsNullOrEmpty(item.ItemProductionScheme.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemProductionScheme.PrimarySkill, item.ItemProductionScheme.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemProductionScheme.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemProductionScheme.SecondarySkill, item.ItemProductionScheme.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemProductionScheme.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemProductionScheme.TertiarySkill, item.ItemProductionScheme.TertiarySkillLevel));
            }
        }
        else if (item.ItemShipValue != null)
        {
            if (!string.IsNullOrEmpty(item.ItemShipValue.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemShipValue.PrimarySkill, item.ItemShipValue.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemShipValue.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemShipValue.SecondarySkill, item.ItemShipValue.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemShipValue.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemShipValue.TertiarySkill, item.ItemShipValue.TertiarySkillLevel));
            }
        }
        else if (item.ItemSkill != null)
        {
            if (!string.IsNullOrEmpty(item.ItemSkill.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemSkill.PrimarySkill, item.ItemSkill.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemSkill.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemSkill.SecondarySkill, item.ItemSkill.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemSkill.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemSkill.TertiarySkill, item.ItemSkill.TertiarySkillLevel));
            }
        }
    }

}
