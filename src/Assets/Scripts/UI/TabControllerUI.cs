/*
 * Switches between tab views that are paired by index with TabTitleButton headers. Start casts
 * each serialized view to ITab, binds each header's click to UpdateController with its index, and
 * opens the tab that contains OpenedView or else the active one. Later, setting NeedUpdate or
 * calling SetActiveTabByIndex runs UpdateDisabledStatusForTabs, which moves the active flag and
 * refreshes each header's disabled look.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

internal class TabControllerUI : BaseUIViewLogic
{
    [SerializeField]
    private List<BaseUIViewLogic> _tabsPrefabList;

    [SerializeField]
    private List<TabTitleButton> _tabTitleList = new List<TabTitleButton>();

    /// <summary>
    /// Kept in the same order as _tabsPrefabList and _tabTitleList, and indexed in step with both.
    /// </summary>
    internal List<ITab> TabContentList = new List<ITab>();

    // Вид, открытый последним (ViewGlobalController.CloseCurrentAndOpenNewUI): показывается вкладка, в которой он лежит, иначе открытая.
    internal static BaseUIViewLogic OpenedView;

    private void OnEnable()
    {
        if (_tabsPrefabList == null || _tabsPrefabList.Count == 0)
        {
            Debug.Log("_tabsPrefabList is not set.");
            enabled = false;
        }

        if (_tabTitleList == null || _tabTitleList.Count == 0)
        {
            Debug.Log("_tabTitleList is not set.");
            enabled = false;
        }
    }

    private void Start()
    {
        for (int i = 0; i < _tabsPrefabList.Count; i++)
        {
            _tabsPrefabList[ i ].NeedUpdate = true;
            // The cast throws if a serialized view does not implement ITab.
            TabContentList.Add((ITab) _tabsPrefabList[ i ]);
        }
        InitController();
        UpdateController(OpenedTabIndex());

        if (TabContentList.Count == 0 || TabContentList.Count != _tabTitleList.Count)
        {
            Debug.LogError("Tabs init error.");
            enabled = false;
            return;
        }
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            UpdateDisabledStatusForTabs(OpenedTabIndex());
        }
    }

    internal void InitController()
    {
        for (int i = 0; i < TabContentList.Count; i++)
        {
            _tabTitleList[ i ].TitleButton.onClick.RemoveAllListeners();

            // The for loop shares one variable across iterations, so this copy gives each listener
            // its own index instead of the final value of i.
            int index = i;

            _tabTitleList[ i ].TitleButton.onClick.AddListener(() => { UpdateController(index); });
            TabContentList[ i ].InitTab(_tabTitleList[ i ]);
        }
    }

    private void UpdateDisabledStatusForTabs(int newActiveTabIndex = 0)
    {
        // -1 when no tab is active.
        int currentIndex = TabContentList.FindIndex(tab => tab.Active);
        if (currentIndex != newActiveTabIndex)
        {
            // Unlike UpdateController, this switches to the requested index even when that tab is
            // disabled.
            if (currentIndex != -1 && TabContentList[ currentIndex ].Active)
                TabContentList[ currentIndex ].Active = false;
            currentIndex = newActiveTabIndex;
            TabContentList[ currentIndex ].Active = true;
        }

        ((TabUI)TabContentList[ currentIndex ]).NeedUpdate = true;
        UpdateController(currentIndex);

        for (int i = 0; i < TabContentList.Count; i++)
        {
            TabContentList[ i ].UpdateTabTitle();
        }
    }

    internal void UpdateController(int currentSelectedIndex)
    {
        // A click on the tab that is already active, or on a disabled tab, changes nothing.
        if (!TabContentList[ currentSelectedIndex ].Active &&
            !TabContentList[ currentSelectedIndex ].IsDisabled)
        {
            var activeTab = TabContentList.FirstOrDefault(tab => tab.Active);

            if (activeTab != null)
                activeTab.Active = false;
            TabContentList[ currentSelectedIndex ].Active = true;
        }
    }

    private int OpenedTabIndex()
    {
        // Index of the first tab whose transform contains OpenedView; otherwise the first active,
        // enabled tab, or 0 when there is none.
        int opened = _tabsPrefabList.FindIndex(tab => OpenedView != null && OpenedView.transform.IsChildOf(tab.transform));
        return opened != -1 ? opened : Math.Max(0, TabContentList.FindIndex(tab => tab.Active && !tab.IsDisabled));
    }

    internal void SetActiveTabByIndex(int tabIndex)
    {
        // An out-of-range index is logged and ignored.
        if (tabIndex < 0 || tabIndex >= TabContentList.Count)
        {
            Debug.LogError("Количество вкладок: " + TabContentList.Count + " , а максимальный индекс: " +
                           (TabContentList.Count - 1));
            return;
        }

        UpdateDisabledStatusForTabs(tabIndex);
    }
}
