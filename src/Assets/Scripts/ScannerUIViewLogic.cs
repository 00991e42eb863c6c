/*
 * Builds the scanner's list of space objects and a second list of the items carried by the object
 * the player selects. Only asteroids are handled; any other scanner type shows an empty-result
 * message. RefreshList collects entries with their scaled distance from the player ship and sorts
 * them nearest first, and InitList turns each entry into a button in the hierarchy form. A click
 * runs ObjectOfSelected, which highlights that button and fills the details form through
 * InitDetailsList. Every rebuild calls ClearObjectList before RefreshList, because new buttons are
 * placed relative to the previous entry in _hierarchyItemsUIList by index. CurrentKey carries the
 * selected object's key across rebuilds so the same entry is selected again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

internal class ScannerUIViewLogic : BaseUIViewLogic
{
	[SerializeField]
	private Text _selectedObjectText;

	[SerializeField]
	private GameObject _itemPrefab;

	[SerializeField]
	private GameObject _itemsForm;

	[SerializeField]
	private GameObject _hierarchyForm;

	[SerializeField]
	private Scrollbar _itemsFormScroll;

	[SerializeField]
	private Scrollbar _hierarchyFormScroll;

	[SerializeField]
	private GameObject _listOfItemsPanel;

	[SerializeField]
	private GameObject _detailsOfSelectedObjectPanel;

	[SerializeField]
	private Toggle _onlyScannedObjects;

	private RectTransform _hierarchyFormRect;

	private RectTransform _itemsFormRect;

	/// <summary>
	/// Buttons of the details form, one per item on the selected object; ClearDetailsList destroys
	/// them and empties the list.
	/// </summary>
	private List<GameObject> _itemsUIList = new List<GameObject>();

	/// <summary>
	/// Buttons of the object list, in the same order as _itemsForList, so index i here matches
	/// entry i there.
	/// </summary>
	private List<GameObject> _hierarchyItemsUIList = new List<GameObject>();

	/// <summary>
	/// Key of the object to select again after the list is rebuilt; empty means nothing is
	/// reselected.
	/// </summary>
	internal string CurrentKey = String.Empty;

	private List<ObjectOfScannerList> _itemsForList;

	private TypeOfScannerList _scannerListType = TypeOfScannerList.Ships;

	private List<CommonItem> _itemsOnSelectedObjects;

	const int ItemsOnRowCount = 4;

	const float RowDelta = 135;

	const float ColumnDelta = 120;

	/// <summary>
	/// Every call that gets past parsing clears and rebuilds the list. Only a change to a different
	/// type other than LastScanner also hides the details panel and drops CurrentKey, so a null,
	/// empty, repeated or LastScanner name just refreshes the current type. A name that Enum.Parse
	/// rejects (case is ignored) is logged and returns without a rebuild, after the panel is
	/// already hidden and the key cleared.
	/// </summary>
	public void SetScannerType(string scannerTypeName)
	{
		if (!string.IsNullOrEmpty(scannerTypeName) && scannerTypeName != this._scannerListType.ToString())
			if (scannerTypeName != TypeOfScannerList.LastScanner.ToString())
			{
				this._detailsOfSelectedObjectPanel.SetActive(false);
				CurrentKey = String.Empty;
				try
				{
					this._scannerListType = (TypeOfScannerList) Enum.Parse(typeof (TypeOfScannerList), scannerTypeName, true);
				}
				catch
				{
					Debug.Log("ошибка конвертации");
					return;
				}
			}
		ClearObjectList();
		RefreshList();
	}

	/// <summary>
	/// Rebuilds the list so that a change of the only-scanned toggle takes effect.
	/// </summary>
	public void UpdateCheckBox()
	{
		ClearObjectList();
		RefreshList();
	}

	/// <summary>
	/// Stores the type and key without rebuilding anything here. The in-space view is flagged to
	/// update and to open the scanner, and the next InitList reselects the entry whose key matches
	/// CurrentKey.
	/// </summary>
	internal void OnlySetTypeAndKeyForUpdate(TypeOfScannerList typeOfScanner, string currentKey)
	{
		CurrentKey = currentKey;
		this._scannerListType = typeOfScanner;
		ViewGlobalController.InSpaceView.NeedUpdate = true;
		((InSpaceUIViewLogic)ViewGlobalController.InSpaceView).NeedOpenScanner = true;
	}

	private void Start()
	{
		this._hierarchyFormRect = this._hierarchyForm.GetComponent<RectTransform>();
		this._itemsFormRect = this._itemsForm.GetComponent<RectTransform>();
	}

	/// <summary>
	/// A missing inspector reference is logged and disables the component; both panels start hidden
	/// until a list or a selection fills them.
	/// </summary>
	private void OnEnable()
	{
		if (!this._listOfItemsPanel)
		{
			Debug.Log("_listOfItemsPanel is not set.");
			this.enabled = false;
		}
		else
		{
			this._listOfItemsPanel.SetActive(false);
		}
		if (!this._detailsOfSelectedObjectPanel)
		{
			Debug.Log("_detailsOfSelectedObjectPanel is not set.");
			this.enabled = false;
		}
		else
		{
			this._detailsOfSelectedObjectPanel.SetActive(false);
		}
		if (!this._onlyScannedObjects)
		{
			Debug.Log("_onlyScannedObjects is not set.");
			this.enabled = false;
		}
	}

	private void Update()
	{
		// The flag is cleared before the rebuild, so one request gives one rebuild.
		if (NeedUpdate)
		{
			NeedUpdate = false;
			ClearObjectList();
			RefreshList();
		}
	}

	private void RefreshList()
	{
		DateTime serverTime = DataSource.Source.GetServerTime(DateTime.Now);
		_itemsForList = new List<ObjectOfScannerList>();
		switch (this._scannerListType)
		{
				case TypeOfScannerList.Asteroids:
				this._selectedObjectText.text = "Ни один астероид не выбран.";
				// With the toggle on, asteroids whose ScanTime is still DateTime.MinValue (never
				// scanned) are left out.
				foreach (var item in _onlyScannedObjects.isOn ? MainDataModel.Asteroids.Where(a => a.ScanTime != DateTime.MinValue) : MainDataModel.Asteroids)
				{
					// Range is the planar distance from the ship times 100, truncated to int: a
					// distance of 2.345 gives 234, which InitList later shows as "Asteroid 234m".
					_itemsForList.Add(new ObjectOfScannerList
						{
							Key = item.Id.ToString(),
							Range = (int) (100*MathHelper.GetDistanceBetweenTwoPoints(MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y, item.X, item.Y)),
							Title = "Asteroid",
							ViewType = item.ViewType,
							ScanTime = item.ScanTime
						});
				}
				break;
		   default:
			   {
			       _listOfItemsPanel.SetActive(false);
			       _selectedObjectText.text = "Объекты не найдены.";
			       Debug.Log("для данного типа сканнирования UI не готов");
			       break;
			   }
		}
		// An empty result returns before sorting, so no buttons are built and nothing is
		// reselected.
		if (!_itemsForList.Any()) return;
		// Sorting nearest first fixes both the on-screen order and the index each button's click
		// handler uses.
		_itemsForList = _itemsForList.OrderBy(i => i.Range).ToList();
		_listOfItemsPanel.SetActive(_itemsForList.Any());
		switch (_scannerListType)
		{
			case TypeOfScannerList.Asteroids:
		        InitList(SpaceObjectType.Asteroid);
		        break;
		}
	}

	/// <summary>
	/// Destroys the list buttons and then the detail buttons; the lists are emptied at once,
	/// although Unity removes destroyed objects only at the end of the frame.
	/// </summary>
	private void ClearObjectList()
	{
		while (this._hierarchyItemsUIList.Count > 0)
		{
			Object.Destroy(this._hierarchyItemsUIList[0]);
			this._hierarchyItemsUIList.Remove(this._hierarchyItemsUIList[0]);
		}
		ClearDetailsList();
	}

	private void ClearDetailsList()
	{
		while (this._itemsUIList.Count > 0)
		{
			Object.Destroy(this._itemsUIList[0]);
			this._itemsUIList.Remove(this._itemsUIList[0]);
		}
	}

	private void InitList(SpaceObjectType listType)
	{
		// The content height is 200 per entry plus 100. For 3 entries it is 700, so the first
		// button sits at y = -50 + 350 = 300 and the rest follow at 200 and 100.
		_hierarchyFormRect.sizeDelta = new Vector2(_hierarchyFormRect.sizeDelta.x, (_itemsForList.Count*100) + 100 + (_itemsForList.Count*100));
		// A scrollbar value of 1 shows the top of the list.
		_hierarchyFormScroll.value = 1f;
		for (int i = 0; i < _itemsForList.Count; i++)
		{
			GameObject objectOfList = UnityEngine.Object.Instantiate(this._itemPrefab);
			objectOfList.transform.SetParent(_hierarchyForm.transform, true);
            objectOfList.name = _itemsForList[i].Title;
			objectOfList.transform.localPosition = new Vector2(-9f, i > 0 ? _hierarchyItemsUIList[i - 1].transform.localPosition.y - 100f : -50f + _hierarchyFormRect.sizeDelta.y / 2f);

			_hierarchyItemsUIList.Add(objectOfList);
			Button itemButton = objectOfList.GetComponentInChildren<UnityEngine.UI.Button>();
			ItemUI itemUI_script = objectOfList.GetComponent<ItemUI>();
			// List entries hide the count, level and slot badges of the shared item prefab;
			// InitDetailsList shows the count instead.
			itemUI_script.CountBackground.gameObject.SetActive(false);
			itemUI_script.CountText.gameObject.SetActive(false);
			itemUI_script.EquipmentLevelText.gameObject.SetActive(false);
			itemUI_script.SlotLevel.gameObject.SetActive(false);
			// Unscanned objects show only "?", so their title and range stay hidden.
			itemButton.GetComponentInChildren<UnityEngine.UI.Text>().text = _itemsForList[i].ScanTime == DateTime.MinValue ? "?" : _itemsForList[i].Title + " " + _itemsForList[i].Range + "m";
			
			TargetUI.SetImageByTypeTarget(listType, itemButton.image, _itemsForList[i].ViewType);

			// The for-loop variable is shared by all iterations, so each click handler captures
			// its own copy of the index.
			int index = i;

			itemButton.onClick.AddListener(() => ObjectOfSelected(objectOfList, itemUI_script, listType, _itemsForList[index].Key));
		}
		if (!string.IsNullOrEmpty(CurrentKey))
		{
			switch (listType)
			{
					case SpaceObjectType.Asteroid:
					// Reselection looks up the entry by key, then the first button whose name
					// equals that entry's Title, and selects it as a click would.
					ObjectOfScannerList selectedScannerResult = _itemsForList.FirstOrDefault(i => i.Key == CurrentKey);
					if (selectedScannerResult != null)
					{
						GameObject objectOfList = _hierarchyItemsUIList.FirstOrDefault(i => i.name == selectedScannerResult.Title);
						if (objectOfList != null)
						{
							ObjectOfSelected(objectOfList, objectOfList.GetComponent<ItemUI>(), listType, selectedScannerResult.Key);
						}
					}
					break;
			}
		  
		}
	}

	private void ObjectOfSelected(GameObject objectOfListUI, ItemUI itemUI_script, SpaceObjectType listType, string key)
	{
		// Every list button is reset to the plain grey background before the chosen one gets the
		// selection colour, so only one stays highlighted.
		foreach (GameObject objectOfList in this._hierarchyItemsUIList)
		{
			ItemUI itemUI = objectOfList.GetComponent<ItemUI>();
			itemUI.BackgroundImage.color = new Color(67 / 255f, 67 / 255f, 67 / 255f);
		}
		itemUI_script.BackgroundImage.color = ColorHelper.SelectObjectColor;
		this._itemsOnSelectedObjects = new List<CommonItem>();
		switch (listType)
		{
			case SpaceObjectType.Asteroid:
		        {
		            // Keys are asteroid ids as strings, so the lookup compares the id's string
		            // form. If no asteroid matches, the item list stays empty and InitDetailsList
		            // only clears the old details.
		            Asteroid asteroid = MainDataModel.Asteroids.FirstOrDefault(a => a.Id.ToString() == key);
		            if (asteroid != null)
		            {
		                this._itemsOnSelectedObjects = asteroid.ItemsForLoot;
		            }
		            InitDetailsList(listType);
			   if (asteroid != null)
			       _selectedObjectText.text = asteroid.ScanTime == DateTime.MinValue ? "Астероид\nСканирование не производилось." : "Астероид\nСканирование производилось: " + asteroid.ScanTime;
			   break;
		        }
		   default:
			   {
		            Debug.Log("код не реализован");
			       break;
			   }
		}
	}

	private void InitDetailsList(SpaceObjectType listType)
	{
		ClearDetailsList();
		// With nothing to show, the method returns before the panel is activated, so the details
		// panel keeps its previous state.
		if (this._itemsOnSelectedObjects == null || !this._itemsOnSelectedObjects.Any())
		{
			return;
		}
		for (int i = 0; i < this._itemsOnSelectedObjects.Count; i++)
		{
			GameObject objectOfList = UnityEngine.Object.Instantiate(this._itemPrefab);
			objectOfList.transform.SetParent(this._itemsFormRect.transform, true);
            objectOfList.name = _itemsOnSelectedObjects[i].ItemName;
			objectOfList.transform.localPosition = new Vector2(-9f, (i > 0 ? (this._itemsUIList[i - 1].transform.localPosition.y - 100f) : (-50f + this._itemsFormRect.sizeDelta.y / 2f)));
			this._itemsUIList.Add(objectOfList);

			Button itemButton = objectOfList.GetComponentInChildren<UnityEngine.UI.Button>();
			ItemUI itemUI_script = objectOfList.GetComponent<ItemUI>();
			itemUI_script.CountBackground.gameObject.SetActive(true);
			itemUI_script.CountText.gameObject.SetActive(true);
			itemUI_script.EquipmentLevelText.gameObject.SetActive(false);
			itemUI_script.SlotLevel.gameObject.SetActive(false);

			itemUI_script.CountText.text = _itemsOnSelectedObjects[i].Count.ToString();
			itemButton.GetComponentInChildren<UnityEngine.UI.Text>().text = _itemsOnSelectedObjects[i].ItemName;
			// Every item icon is looked up in the base-resource group by the item's name.
			SpriteHelper.SetItemIconForItem(ItemGroupEnum.BaseResource, _itemsOnSelectedObjects[i].ItemName, itemButton.image);
		}
		// The form grows by 60 per item plus 60: four items give a height of 300.
		_itemsFormRect.sizeDelta = new Vector2(_itemsFormRect.sizeDelta.x, _itemsOnSelectedObjects.Count*60 + 60);
		_itemsFormScroll.value = 1f;
		_detailsOfSelectedObjectPanel.SetActive(true);
	}

    /// <summary>
    /// One scanner entry. ScanTime stays DateTime.MinValue for an object never scanned, which
    /// InitList shows as "?".
    /// </summary>
    private class ObjectOfScannerList
    {
        internal string Key, Title;

        internal int ViewType, Range;

        internal DateTime ScanTime = DateTime.MinValue;
    }

}
