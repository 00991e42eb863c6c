/*
 * Builds a list of UI rows from a prefab under either a grid layout or a vertical container, and
 * tracks one selected row by index. Init must run first: it stores the per-row fill callback, the
 * optional selection styling callback and the prefabs. Refresh and SetSelectedOpenItem destroy
 * every row and rebuild one per source element, and Add appends a single row; the fill callback
 * receives each row's index and instance. The selected index is shared by the rebuild path, which
 * can swap in a highlighted prefab, and by SetSelected, which restyles existing rows through the
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListUI : MonoBehaviour
{
    [SerializeField]
    private GridLayoutGroup _gridContainer;
    [SerializeField]
    private GameObject _verticalContainer;
    private GameObject _listItemPrefab = null;
    private GameObject _listSelectedItemPrefab = null;
    private bool _isGrid = false;
    private bool _isInited = false;
    private List<GameObject> _itemsUIList = new List<GameObject>();
    /// <summary>
    /// Sentinel index meaning no row is selected; CurrentSelectedItem returns it in that state.
    /// </summary>
    private const int NOTSELECTED = -1;
    private int _lastSelectedItemIndex = NOTSELECTED;
    private Action<int,GameObject> _itemSetDataAction;
    private Action<bool, GameObject> _setSelectedStyleAction;
    public int CurrentSelectedItem { get { return _lastSelectedItemIndex; } }
    /// <summary>
    /// The grid flag is refreshed on every call, but the callbacks, prefabs and cell size are set
    /// only on the first call; later calls with other prefabs leave them unchanged.
    /// </summary>
    internal void Init(Action<int, GameObject> action, bool isVerticalList, GameObject listItemPrefab,
        Action<bool, GameObject> setSelectedStyleAction = null, GameObject listSelectedItemPrefab = null)
    {
        if (_gridContainer != null)
        {
            _isGrid = true;
        }
        if (!_isInited)
        {
            _isInited = true;
            _itemSetDataAction = action;
            _setSelectedStyleAction = setSelectedStyleAction;
            _listItemPrefab = listItemPrefab;
            if (listSelectedItemPrefab != null)
            {
                _listSelectedItemPrefab = listSelectedItemPrefab;
            }
            // Расчет размера RectTransform для создания и заполнения Grid.
            if (_isGrid)
            {
                RectTransform rectTransform = _listItemPrefab.GetComponent<RectTransform>();
                float sizeY = rectTransform.sizeDelta.y;
                float sizeX = rectTransform.sizeDelta.x;
                // Cell size is copied from the row prefab, e.g. a 300x80 sizeDelta gives 300x80
                // cells, so rows keep their authored size inside the grid.
                _gridContainer.cellSize = new Vector2(sizeX, sizeY);
            }
        }
    }
    // Для создании первичного списка, обновляя и отрисовывая весь список.
    internal void Refresh<T>(List<T> list)
    {
        Clear();
        // Resetting the selection before the rebuild means no row uses the highlighted prefab and
        // nothing stays selected.
        _lastSelectedItemIndex = NOTSELECTED;
        InitAllItems(list);
    }
    // Для добавления одного элемента не обновляя весь список.
    internal void Add<T>(T newItem)
    {
        if (ReferenceEquals(_itemsUIList, null))
        {
            Clear();
        }
        var uiItem = Instantiate(_listItemPrefab);
        uiItem.transform.SetParent(_isGrid ? _gridContainer.transform : _verticalContainer.transform, true);
        // The suffix equals the new row's position, e.g. the fourth row becomes the prefab name
        // plus "_3", matching the index passed to the callback below.
        uiItem.name = _listItemPrefab.name + "_" + _itemsUIList.Count;
        _itemsUIList.Add(uiItem);

        _itemSetDataAction(_itemsUIList.Count-1, uiItem);
    }
    // Для создания конкретного списка с выделенным выбранным элементом.
    internal void SetSelectedOpenItem<T>(List<T> list, int currentOpenItem = NOTSELECTED)
    {
        // Unlike Refresh, the previous selection is kept so InitAllItems can compare it with
        // currentOpenItem and toggle.
        Clear();
        InitAllItems(list, currentOpenItem);
    }
    /// <summary>
    /// The index must lie within the current rows; the previous row is unstyled before the new one
    /// is styled, so selecting the same index again leaves it selected.
    /// </summary>
    internal void SetSelected(int newSelectedItemIndex)
    {
        // Если не настроен внешний способ стилизации UI компонента.
        if (ReferenceEquals(_setSelectedStyleAction, null))
        {
            Debug.Log("_setSelectedStyleAction is not set.");
            // Without a styling callback the component disables itself and the selection stays
            // unchanged.
            enabled = false;
            return;
        }
        // Если выбранный элемент не в первый раз выбирается.
        if (_lastSelectedItemIndex != NOTSELECTED)
        {
            _setSelectedStyleAction(false, _itemsUIList[_lastSelectedItemIndex]);
        }
        _setSelectedStyleAction(true, _itemsUIList[newSelectedItemIndex]);
        _lastSelectedItemIndex = newSelectedItemIndex;
    }
    private void OnEnable()
    {
        // With neither container the rows would have no parent, so the component turns itself off.
        if (_gridContainer == null && _verticalContainer == null)
        {
            Debug.Log("GridContainer and _verticalContainer is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Each row GameObject is destroyed before its reference is dropped, then the list is replaced
    /// by an empty one.
    /// </summary>
    private void Clear()
    {
        while (_itemsUIList.Count > 0)
        {
            Destroy(_itemsUIList[0]);
            _itemsUIList.Remove(_itemsUIList[0]);
        }
        _itemsUIList = new List<GameObject>();
    }

    private void InitAllItems<T>(List<T> list, int newSelectedItemIndex = NOTSELECTED)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // The highlighted prefab is used only for the requested index, only when a highlighted
            // prefab was given, and only when that index is not already the selected one.
            bool isNeedToShowSelectedPrefab = _lastSelectedItemIndex != newSelectedItemIndex
                                              && i == newSelectedItemIndex && _listSelectedItemPrefab!=null;
            var uiItem = Instantiate(isNeedToShowSelectedPrefab ? _listSelectedItemPrefab : _listItemPrefab);
            uiItem.transform.SetParent(_isGrid ? _gridContainer.transform : _verticalContainer.transform, true);
            uiItem.name = (isNeedToShowSelectedPrefab ? _listSelectedItemPrefab : _listItemPrefab).name + "_" + i;
            _itemsUIList.Add(uiItem);

            _itemSetDataAction(i, uiItem);
        }
        // Requesting the already selected index deselects: with last 2, a call with 2 builds all
        // rows plainly and sets the selection to -1; the next call with 2 highlights row 2 and
        // stores 2 again. The index is stored even when no highlighted prefab exists.
        if (_lastSelectedItemIndex == newSelectedItemIndex && _lastSelectedItemIndex != NOTSELECTED)
        {
            _lastSelectedItemIndex = NOTSELECTED;
        }
        else
        {
            _lastSelectedItemIndex = newSelectedItemIndex;
        }
    }
}
