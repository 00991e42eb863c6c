/*
 * Builds the overview panel: a list of nearby space objects, sorted by distance, that the player
 * filters with toggle buttons and can use to pick a target. Start pairs each filter button with
 * the filter at the same index and gives the list widget its row-fill and selection-style
 * callbacks. Update rebuilds the items whenever NeedUpdate is set, and at least every 3.5 seconds,
 * from the active filters. It then finds the selected item again by object type and key, because
 * every rebuild creates new item objects. A row click stores the selection, and SelectObject turns
 * that stored item back into a live scene object for MainPlayerController.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SqlAdapter;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each serialized reference below is checked in OnEnable, and the component disables itself if any
/// is missing, so the rest of the class assumes they are all set.
/// </summary>
internal class OverviewUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;
    [SerializeField]
    private List<FilterButtonUI> _filterButtons;
    [SerializeField]
    private Text _selectedObjectText;
    [SerializeField]
    private Button _infoButton;
    [SerializeField]
    private Button _selectObjectButton;

    /// <summary>
    /// Joins ship name and character name into one ship key, for example "Hawk#Pilot". SelectObject
    /// splits on it and expects exactly two parts, so a name that contains '#' makes that lookup
    /// fail with a logged error.
    /// </summary>
    private const char SHIP_KEY_SEPARATOR = '#';

    /// <summary>
    /// The order of this list decides which button drives which filter. Every filter starts active
    /// through the OverviewFilter constructor. Update has no case for Drones or RocketsAndDevices,
    /// so those two filters never produce items.
    /// </summary>
    private List<OverviewFilter> _overviewFilterList = new List<OverviewFilter>()
    {
        new OverviewFilter(OverviewObjectFilterType.StationsAndOtherContstructions),
        new OverviewFilter(OverviewObjectFilterType.Ships),
        new OverviewFilter(OverviewObjectFilterType.Containers),
        new OverviewFilter(OverviewObjectFilterType.Wrecks),
        new OverviewFilter(OverviewObjectFilterType.Asteroids),
        new OverviewFilter(OverviewObjectFilterType.Drones),
        new OverviewFilter(OverviewObjectFilterType.RocketsAndDevices)
    };

    /// <summary>
    /// Replaced on every rebuild. The row indices passed to SetItemData and ItemClick point into
    /// whichever list is current.
    /// </summary>
    private List<OverviewItem> _overviewItems = new List<OverviewItem>();

    /// <summary>
    /// Survives rebuilds only by being matched on ObjectType plus Key, because the rebuilt list
    /// holds new instances.
    /// </summary>
    private OverviewItem _selectedItem;

    /// <summary>
    /// Every check runs even after an earlier one fails, so all missing references are logged at
    /// once. Any failure sets enabled to false, which stops Update from running.
    /// </summary>
    private void OnEnable()
    {
        if (!_scrollView)
        {
            Debug.Log("_scrollView is not set.");
            this.enabled = false;
        }

        if (!_listItemPrefab)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }

        // Also fails when the two lists differ in length, because Start indexes both with the same
        // i.
        if (_filterButtons == null || _filterButtons.Count == 0
            || _overviewFilterList == null || this._overviewFilterList.Count != this._filterButtons.Count)
        {
            Debug.Log("_filterButtons is not set.");
            this.enabled = false;
        }

        if (!_selectedObjectText)
        {
            Debug.Log("_selectedObjectText is not set.");
            this.enabled = false;
        }

        if (!_infoButton)
        {
            Debug.Log("_infoButton is not set.");
            this.enabled = false;
        }

        if (!_selectObjectButton)
        {
            Debug.Log("_selectObjectButton is not set.");
            this.enabled = false;
        }
    }

    /// <summary>
    /// Game time at which the next automatic rebuild is due. deltaForRefresh is the interval
    /// between rebuilds, in seconds.
    /// </summary>
    private float nextTimeForRefresh;
    private float deltaForRefresh = 3.5f;
    private void Start()
    {
        // The first automatic refresh is scheduled one interval after start.
        nextTimeForRefresh = Time.time + deltaForRefresh;

        for (int i = 0; i < _filterButtons.Count; i++)
        {
            // Copies the loop variable. A C# for-loop shares one i across all iterations, so
            // capturing i directly would make every button call ButtonFilterClick with the final
            // count.
            int index = i;
            _filterButtons[i].StartInit(_overviewFilterList[i].IsActive, _overviewFilterList[i].GetTitleText(),
                _overviewFilterList[i].GetSpriteType(), _overviewFilterList[i].GetImageName(), new UnityEngine.Events.UnityAction(() =>
                {
                    this.ButtonFilterClick(index);
                }));
        }

        // SetItemData fills each row by index, and SetSelectedStyle switches a row's highlight on
        // or off.
        _scrollView.Init(this.SetItemData, true, _listItemPrefab.gameObject, this.SetSelectedStyle, null);
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            // Cleared before the rebuild, so a request raised during it, for example by
            // SetObjectFromListIfHaveRealSelectedObject, triggers another rebuild on the next
            // frame.
            NeedUpdate = false;

            // Any rebuild, including one forced by a filter click, pushes the next automatic
            // refresh a full interval away.
            nextTimeForRefresh = Time.time + deltaForRefresh;

            _overviewItems = new List<OverviewItem>();

            foreach (var item in _overviewFilterList)
            {
                // Inactive filters add nothing, so their objects disappear from the list and
                // cannot stay selected.
                if (!item.IsActive)
                    continue;

                switch (item.Type)
                {
                    case OverviewObjectFilterType.StationsAndOtherContstructions:
                        // Range is 100 times the distance from the player ship, truncated to an
                        // int. For example, a distance of 1.237 gives 123.7, which becomes 123,
                        // and the panel shows it in metres. The station item uses the station name
                        // as its key.
                        if (MainDataModel.CurrentStation != null)
                        {
                            this._overviewItems.Add(new OverviewItem
                            {
                                Key = MainDataModel.CurrentStation.StationName,
                                Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        MainDataModel.CurrentStation.X, MainDataModel.CurrentStation.Y)),
                                Title = "Станция " + MainDataModel.CurrentStation.StationName,
                                ViewType = MainDataModel.CurrentStation.StationType,
                                ObjectType = SpaceObjectType.Station
                            });
                        }

                        // Navigation beacons are listed under the stations filter and keyed by
                        // their Id as a string.
                        foreach (var beacon in MainDataModel.Beacons)
                        {
                            this._overviewItems.Add(new OverviewItem
                            {
                                Key = beacon.Id.ToString(),
                                Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        beacon.X, beacon.Y)),
                                Title = "Навигационный маяк",
                                ViewType = beacon.ViewType,
                                ObjectType = SpaceObjectType.NavigationBeacon
                            });
                        }

                        break;
                    case OverviewObjectFilterType.Ships:
                        // Ships are keyed as name, separator, character name, which is the same
                        // format SelectObject splits and SetObjectFromListIfHaveRealSelectedObject
                        // rebuilds. Every ship is added with ObjectType PlayerShip.
                        foreach (var ship in MainDataModel.Ships)
                        {
                            this._overviewItems.Add(new OverviewItem
                            {
                                Key = $"{ship.ShipName}{SHIP_KEY_SEPARATOR}{ship.CharacterName}",
                                Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        ship.CurrentX, ship.CurrentY)),
                                Title = "Корабль " + ship.ShipName,
                                ViewType = ship.ViewType,
                                ObjectType = SpaceObjectType.PlayerShip
                            });
                        }
                        
                        break;
                    case OverviewObjectFilterType.Containers:
                        // Containers are added with ViewType 0 and keyed by Id.
                        foreach (var container in MainDataModel.Containers)
                        {
                            this._overviewItems.Add(new OverviewItem
                            {
                                Key = container.Id.ToString(),
                                Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        container.X, container.Y)),
                                Title = "Контейнер",
                                ViewType = 0,
                                ObjectType = SpaceObjectType.Container
                            });
                        }
                        
                        break;
                    case OverviewObjectFilterType.Wrecks:
                        foreach (var wreck in MainDataModel.Wrecks)
                        {
                            this._overviewItems.Add(new OverviewItem
                            {
                                Key = wreck.Id.ToString(),
                                Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        wreck.X, wreck.Y)),
                                Title = "Обломки корабля " + wreck.ShipName,
                                ViewType = wreck.ViewType,
                                ObjectType = SpaceObjectType.Wreck
                            });
                        }
                        
                        break;
                    case OverviewObjectFilterType.Asteroids:
                        foreach (var asteroid in MainDataModel.Asteroids)
                        {
                            this._overviewItems.Add(new OverviewItem
                            {
                                Key = asteroid.Id.ToString(),
                                Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        asteroid.X, asteroid.Y)),
                                Title = "Астероид",
                                ViewType = asteroid.ViewType,
                                ObjectType = SpaceObjectType.Asteroid
                            });
                        }
                        
                        break;
                    default:
                        break;
                }
            }

            // Nearest first. OrderBy is a stable sort, so items at equal range keep the order they
            // were added in.
            _overviewItems = _overviewItems.OrderBy(i => i.Range).ToList();

            // The list widget is refreshed after sorting, so its row indices line up with
            // _overviewItems.
            this._scrollView.Refresh(_overviewItems);

            if (this._selectedItem != null)
            {
                // Looks up the same object in the new list. The selection becomes null if its
                // filter was turned off or the object is no longer present.
                this._selectedItem = this._overviewItems.FirstOrDefault(i => i.ObjectType == this._selectedItem.ObjectType && i.Key == this._selectedItem.Key);
            }

            // With nothing selected, the player's current target is used as the selection when it
            // is listed. The "Player" tag check keeps the player's own object out.
            if (this._selectedItem == null)
            {
                // object is not selected or not in filter list.
                // Setting target from player target object reference if isn't null.
                if (MainPlayerController.CurrentSelectedSpaceObject != null && MainPlayerController.CurrentSelectedSpaceObject.tag != "Player")
                {
                    this.SetObjectFromListIfHaveRealSelectedObject();
                }

                if (this._selectedItem == null)
                {
                    // Still nothing selected: shows the prompt text and hides both action buttons
                    // until a row is clicked.
                    _selectedObjectText.text = "Выберите объект для получения информации о нем.";
                    _infoButton.gameObject.SetActive(false);
                    _selectObjectButton.gameObject.SetActive(false);
                }
            }
        }

        // Raising NeedUpdate here means the rebuild happens at the start of the next frame's
        // Update.
        if (Time.time >= nextTimeForRefresh)
        {
            nextTimeForRefresh = Time.time + deltaForRefresh;
            NeedUpdate = true;
        }
    }

    /// <summary>
    /// Called by the list widget for each visible row. The count badge shows the item's Range, and
    /// the level widgets are hidden.
    /// </summary>
    private void SetItemData(int index, GameObject listUIItem)
    {
        var itemUI = listUIItem.GetComponent<ItemUI>();
        if (itemUI == null)
        {
            Debug.LogError("itemUI is not found.");
            return;
        }

        itemUI.CountBackground.gameObject.SetActive(true);
        itemUI.CountText.gameObject.SetActive(true);
        itemUI.EquipmentLevelText.gameObject.SetActive(false);
        itemUI.SlotLevel.gameObject.SetActive(false);

        itemUI.CountText.text = _overviewItems[index].Range.ToString();

        // When this row holds the selected object, the fresh item replaces the stored one. That
        // keeps the displayed range current and re-marks the row as selected after each rebuild.
        if (this._selectedItem != null && this._overviewItems[index].ObjectType == this._selectedItem.ObjectType && this._overviewItems[index].Key == this._selectedItem.Key)
        {
            this._selectedItem = this._overviewItems[index];
            this.UpdateSelectedObject();

            _scrollView.SetSelected(index);
        }

        itemUI.TitleText.text = _overviewItems[index].Title;
        // Clicking a row selects the item at this index and highlights the row.
        itemUI.SlotButton.onClick.AddListener(() =>
        {
            this.ItemClick(index);
            _scrollView.SetSelected(index);
        });

        // The row icon is chosen from the object type together with its ViewType.
        TargetUI.SetImageByTypeTarget(_overviewItems[index].ObjectType, itemUI.SlotButtonImage, this._overviewItems[index].ViewType);
    }
    
    /// <summary>
    /// Shows both action buttons, since a selection now exists for SelectObject to act on.
    /// </summary>
    private void ItemClick(int index)
    {
        _selectedItem = _overviewItems[index];
        _infoButton.gameObject.SetActive(true);
        _selectObjectButton.gameObject.SetActive(true);
        this.UpdateSelectedObject();
    }

    private void UpdateSelectedObject()
    {
        // Requires _selectedItem to be non-null. The title goes on the first line and the range in
        // metres on the second.
        _selectedObjectText.text = _selectedItem.Title + $"\nНа расстоянии {_selectedItem.Range} м";
    }

    private void SetSelectedStyle(bool isSelected, GameObject listUIItem)
    {
        // Searches the row object and its children, whereas SetItemData looks only on the row
        // object itself.
        ItemUI itemUI = listUIItem.GetComponentInChildren<ItemUI>();
        if (itemUI == null)
        {
            Debug.LogError("itemUI not found");
            return;
        }

        itemUI.SetBackgroundColor(isSelected);
    }

    /// <summary>
    /// Flips the filter, syncs its button's visual state to the new value, and asks for a rebuild
    /// on the next Update.
    /// </summary>
    private void ButtonFilterClick(int filterIndexClick)
    {
        this._overviewFilterList[filterIndexClick].RevertCurrentActive();
        this._filterButtons[filterIndexClick].SetFilterActive(this._overviewFilterList[filterIndexClick].IsActive);
        NeedUpdate = true;
    }

    /// <summary>
    /// Maps the player's current target to an overview item. A match is found only when the
    /// target's category filter is active and an item with the matching type and key is in the
    /// current list. Update calls it only when the current target is non-null.
    /// </summary>
    private void SetObjectFromListIfHaveRealSelectedObject()
    {
        OverviewItem newSelectedItem = null;

        if (MainPlayerController.CurrentSelectedSpaceObject.ObjectType == SpaceObjectType.Station)
        {
            var filter = this._overviewFilterList.FirstOrDefault(f => f.IsActive && f.Type == OverviewObjectFilterType.StationsAndOtherContstructions);
            if (filter != null)
            {
                var station = (StationLogic)MainPlayerController.CurrentSelectedSpaceObject;
                if (station != null && station.ThisStation != null)
                {
                    // Stations are matched by name, which is the key Update gives them.
                    newSelectedItem = this._overviewItems.FirstOrDefault(i => i.ObjectType == SpaceObjectType.Station && i.Key == station.ThisStation.StationName);
                }
            }
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject.ObjectType == SpaceObjectType.PlayerShip
            || MainPlayerController.CurrentSelectedSpaceObject.ObjectType == SpaceObjectType.MobShip)
        {
            var filter = this._overviewFilterList.FirstOrDefault(f => f.IsActive && f.Type == OverviewObjectFilterType.Ships);
            if (filter != null)
            {
                var ship = (ShipLogic)MainPlayerController.CurrentSelectedSpaceObject;
                if (ship != null && ship.ThisShip != null)
                {
                    // Builds the same name, separator, character key that Update uses for ships.
                    // It matches items of either ship type.
                    string shipKey = $"{ship.ThisShip.ShipName}{SHIP_KEY_SEPARATOR}{ship.ThisShip.CharacterName}";
                    newSelectedItem = this._overviewItems.FirstOrDefault(i => (i.ObjectType == SpaceObjectType.PlayerShip || i.ObjectType == SpaceObjectType.MobShip) && i.Key == shipKey);
                }
            }
        }
        else
        {
            if (MainPlayerController.CurrentSelectedSpaceObject.ThisObject != null)
            {
                // Every other object type is keyed by its Id as a string, matching the keys Update
                // creates.
                string currentKey = MainPlayerController.CurrentSelectedSpaceObject.ThisObject.Id.ToString();

                switch (MainPlayerController.CurrentSelectedSpaceObject.ObjectType)
                {
                    case SpaceObjectType.NavigationBeacon:
                        // Beacons fall under the stations filter, as they do in Update.
                        var filter = this._overviewFilterList.FirstOrDefault(f => f.IsActive && f.Type == OverviewObjectFilterType.StationsAndOtherContstructions);
                        if (filter != null)
                        {
                            newSelectedItem = this._overviewItems.FirstOrDefault(i => i.ObjectType == SpaceObjectType.NavigationBeacon && i.Key == currentKey);
                        }
                        
                        break;
                    case SpaceObjectType.Container:
                        var containerFilter = this._overviewFilterList.FirstOrDefault(f => f.IsActive && f.Type == OverviewObjectFilterType.Containers);
                        if (containerFilter != null)
                        {
                            newSelectedItem = this._overviewItems.FirstOrDefault(i => i.ObjectType == SpaceObjectType.Container && i.Key == currentKey);
                        }
                        break;
                    case SpaceObjectType.Wreck:
                        var wreckFilter = this._overviewFilterList.FirstOrDefault(f => f.IsActive && f.Type == OverviewObjectFilterType.Wrecks);
                        if (wreckFilter != null)
                        {
                            newSelectedItem = this._overviewItems.FirstOrDefault(i => i.ObjectType == SpaceObjectType.Wreck && i.Key == currentKey);
                        }

                        break;
                    case SpaceObjectType.Asteroid:
                        var asteroidFilter = this._overviewFilterList.FirstOrDefault(f => f.IsActive && f.Type == OverviewObjectFilterType.Asteroids);
                        if (asteroidFilter != null)
                        {
                            newSelectedItem = this._overviewItems.FirstOrDefault(i => i.ObjectType == SpaceObjectType.Asteroid && i.Key == currentKey);
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        // On a match, the selection is stored and another rebuild is requested, so SetItemData can
        // highlight that row and show its text. The timer is reset so the automatic refresh does
        // not add a second rebuild.
        if (newSelectedItem != null)
        {
            _selectedItem = newSelectedItem;
            nextTimeForRefresh = Time.time + deltaForRefresh;
            NeedUpdate = true;
        }
    }

    /// <summary>
    /// Turns the selected list item into the player's current target by finding its live scene
    /// object. Integer keys are parsed back from strings, and ship keys are split back into name
    /// and character. When no object matches, the current target is left as it was.
    /// </summary>
    public void SelectObject()
    {
        if (this._selectedItem != null)
        {
            switch (_selectedItem.ObjectType)
            {
                case SpaceObjectType.Station:
                    StationLogic station = null;
                    // Takes the first non-null instance that has a StationLogic component, without
                    // comparing it to the item key. The loop condition stops the search at the
                    // first hit.
                    for (int i = 0; i < MainObjectScript.InstanceObjectList.Count && station == null; i++)
                    {
                        if (MainObjectScript.InstanceObjectList[i] != null)
                        {
                            station = MainObjectScript.InstanceObjectList[i].GetComponent<StationLogic>();
                        }
                    }

                    if (station != null)
                    {
                        MainPlayerController.CurrentSelectedSpaceObject = station;
                    }
                    break;
                case SpaceObjectType.NavigationBeacon:
                    int tempBeaconIntKey;
                    if (int.TryParse(_selectedItem.Key, out tempBeaconIntKey))
                    {
                        NavigationBeaconLogic beacon = null;
                        for (int i = 0; i < MainObjectScript.InstanceObjectList.Count && beacon == null; i++)
                        {
                            if (MainObjectScript.InstanceObjectList[i] != null)
                            {
                                beacon = MainObjectScript.InstanceObjectList[i].GetComponent<NavigationBeaconLogic>();
                                // Keeps the candidate only when it is a beacon whose Id equals the
                                // parsed key. Otherwise it resets to null so the loop keeps
                                // searching.
                                if (beacon == null || beacon.ThisObject == null || beacon.ThisObject.Id != tempBeaconIntKey)
                                {
                                    beacon = null;
                                }
                            }
                        }

                        if (beacon != null)
                        {
                            MainPlayerController.CurrentSelectedSpaceObject = beacon;
                        }
                    }
                    else
                    {
                        Debug.LogError("not valid navigation beacon key.");
                    }
                    break;
                case SpaceObjectType.PlayerShip:
                case SpaceObjectType.MobShip:
                    var shipIdValues = _selectedItem.Key.Split(SHIP_KEY_SEPARATOR);
                    // Exactly two parts are needed: ship name and character name.
                    if (shipIdValues != null && shipIdValues.Count() == 2)
                    {
                        var ship = MainObjectScript.ShipObjectList.FirstOrDefault(a =>
                            a.ThisShip != null && a.ThisShip.ShipName == shipIdValues[0] && a.ThisShip.CharacterName == shipIdValues[1]);

                        if (ship != null)
                        {
                            MainPlayerController.CurrentSelectedSpaceObject = ship;
                        }
                    }
                    else
                    {
                        Debug.LogError("not valid ship key values.");
                    }
                    break;
                case SpaceObjectType.Container:
                    int tempContainerIntKey;
                    if (int.TryParse(_selectedItem.Key, out tempContainerIntKey))
                    {
                        // Containers, wrecks and asteroids are looked up in their own object lists
                        // by the integer Id parsed from the key.
                        var container = MainObjectScript.ContainerObjectList.FirstOrDefault(a =>
                            a.ThisObject != null && a.ThisObject.Id == tempContainerIntKey);

                        if (container != null)
                        {
                            MainPlayerController.CurrentSelectedSpaceObject = container;
                        }
                    }
                    else
                    {
                        Debug.LogError("not valid container key.");
                    }
                    break;
                case SpaceObjectType.Wreck:
                    int tempWreckIntKey;
                    if (int.TryParse(_selectedItem.Key, out tempWreckIntKey))
                    {
                        var wreck = MainObjectScript.WreckObjectList.FirstOrDefault(a =>
                            a.ThisObject != null && a.ThisObject.Id == tempWreckIntKey);

                        if (wreck != null)
                        {
                            MainPlayerController.CurrentSelectedSpaceObject = wreck;
                        }
                    }
                    else
                    {
                        Debug.LogError("not valid wreck key.");
                    }
                    break;
                case SpaceObjectType.Asteroid:
                    int tempAsteroidIntKey;
                    if (int.TryParse(_selectedItem.Key, out tempAsteroidIntKey))
                    {
                        var asteroid = MainObjectScript.AsteroidObjectList.FirstOrDefault(a =>
                            a.ThisObject != null && a.ThisObject.Id == tempAsteroidIntKey);

                        if (asteroid != null)
                        {
                            MainPlayerController.CurrentSelectedSpaceObject = asteroid;
                        }
                    }
                    else
                    {
                        Debug.LogError("not valid asteroid key.");
                    }
                    break;
                default:
                    break;
            }

            // This flag is set whenever a selection exists, even if no live object matched in the
            // switch above.
            InSpaceUIViewLogic.ObjectIsSelected = true;

            // The function panel and the target UI are told to refresh only when the target's tag
            // differs from the last selected one.
            if (MainPlayerController.CurrentSelectedSpaceObject != null && MainPlayerController.LastSelectedSpaceObjectTag != MainPlayerController.CurrentSelectedSpaceObject.tag)
            {
                ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                TargetUI.NeedUpdateTarget = true;
            }
        }
    }

    public void Close()
    {
        // Clearing the selection means the panel opens next time without a remembered object. It
        // then falls back to the player's target or shows the prompt.
        _selectedItem = null;
        ViewGlobalController.CloseCurrentUI(ViewGlobalController.CurrentView.gameObject);
        ViewGlobalController.OpenBackgroundUI();
    }
}

/// <summary>
/// Data for one overview row. Key identifies the object within its ObjectType, and Range is 100
/// times the distance, truncated.
/// </summary>
public class OverviewItem
{
    internal string Key;
    internal string Title;
    internal int ViewType;
    internal int Range;
    internal DateTime ScanTime = DateTime.MinValue;
    internal SpaceObjectType ObjectType;
}

/// <summary>
/// One toggleable overview category. New filters start active, and the type cannot change after
/// construction.
/// </summary>
public class OverviewFilter
{
    private readonly OverviewObjectFilterType _type;

    public OverviewFilter(OverviewObjectFilterType type)
    {
        this._type = type;
        this.IsActive = true;
    }

    public OverviewObjectFilterType Type
    {
        get { return this._type; }
    }

    public bool IsActive { get; set; }

    public void SetActive(bool isActive)
    {
        this.IsActive = isActive;
    }

    public void RevertCurrentActive()
    {
        this.IsActive = !this.IsActive;
    }

    public string GetTitleText()
    {
        return TextHelper.GetOverviewTitle(this._type);
    }

    /// <summary>
    /// Ships and asteroids get their own sprite types. All other categories, including the default
    /// case, use FastIcon.
    /// </summary>
    public SpriteTypeEnum GetSpriteType()
    {
        switch (this._type)
        {
            case OverviewObjectFilterType.StationsAndOtherContstructions:
                return SpriteTypeEnum.FastIcon;
            case OverviewObjectFilterType.Ships:
                return SpriteTypeEnum.Ship;
            case OverviewObjectFilterType.Containers:
                return SpriteTypeEnum.FastIcon;
            case OverviewObjectFilterType.Wrecks:
                return SpriteTypeEnum.FastIcon;
            case OverviewObjectFilterType.Asteroids:
                return SpriteTypeEnum.Asteroid;
            case OverviewObjectFilterType.Drones:
            case OverviewObjectFilterType.RocketsAndDevices:
            default:
                return SpriteTypeEnum.FastIcon;
        }
    }

    /// <summary>
    /// Image name used with GetSpriteType for the filter button icon. Categories without their own
    /// image fall back to "Dock".
    /// </summary>
    public string GetImageName()
    {
        switch (this._type)
        {
            case OverviewObjectFilterType.StationsAndOtherContstructions:
                return "Dock";
            case OverviewObjectFilterType.Ships:
                return "Ship1";
            case OverviewObjectFilterType.Containers:
                return "Loot";
            case OverviewObjectFilterType.Wrecks:
                return "Loot";
            case OverviewObjectFilterType.Asteroids:
                return "Asteroid0";
            case OverviewObjectFilterType.Drones:
            case OverviewObjectFilterType.RocketsAndDevices:
            default:
                return "Dock";
        }
    }
}
