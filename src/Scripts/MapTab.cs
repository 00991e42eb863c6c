/*
 * Runs one map tab that shows either the star map of systems or the map of locations inside one
 * system, depending on the serialized flag, and lets the player pick a target, jump to it, and
 * build or clear a multi-jump route. Unity calls Update every frame, and Update calls UpdateTab.
 * UpdateTab rebuilds the scene objects only when NeedUpdate is set, refreshes texts and buttons
 * only when NeedUpdateAfterObjectSelect is set, and redraws the course and route lines on every
 * frame. The static selected ids, MainController.Route and MainController.MapState are shared with
 * other code. InitTab must run before any of this, because it checks inspector references, sets up
 * the line renderers and loads the saved route.
 */
using SqlAdapter;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//---- таблица Instance. хранит глоб значение ид системы и ид локации от которой рассчитывать путь. SelectedSystemId и SelectedInstanceId 
internal class MapTab : TabUI
{
    /// <summary>
    /// When true, this tab is the star map of systems; when false, it is the map of locations
    /// inside one system. SelectOtherMapType flips it at runtime.
    /// </summary>
    [SerializeField]
    private bool _isSystemsNotSolarMap = true;
    [SerializeField]
    private GameObject _planetPrefab;
    [SerializeField]
    private GameObject _planetWithStationPrefab;
    [SerializeField]
    private GameObject _asteroidBeltPrefab;
    [SerializeField]
    private GameObject _eventLocationPrefab;
    [SerializeField]
    private GameObject _moonPrefab;
    /// <summary>
    /// Star prefabs are indexed by an instance's InstanceSubType minus one, so subtype 1 uses the
    /// first entry.
    /// </summary>
    [SerializeField]
    private List<GameObject> _starPrefabList;
    [SerializeField]
    private Button _jumpButton;

    [SerializeField]
    private Button _createRouteButton;
    [SerializeField]
    private Button _clearRouteButton;
    [SerializeField]
    private Text _infoText;
    [SerializeField]
    private Text _neededFuelText;
    [SerializeField]
    private Text _routeLabel;
    [SerializeField]
    private Text _beforeJumpText;

    /// <summary>
    /// Both ids are -1 until the first UpdateTab copies in the character's position. They are
    /// internal static so that map objects elsewhere can change the target and then raise
    /// NeedUpdateAfterObjectSelect.
    /// </summary>
    internal static int SelectedSystemId = -1;
    internal static int SelectedInstanceId = -1;

    /// <summary>
    /// Copied from _isSystemsNotSolarMap on every UpdateTab, so other code can read which map is
    /// showing without a reference to the tab.
    /// </summary>
    internal static bool CurrentSelectedSystemsNotSolarMap;

    private FileService mapStorageHelper = new FileService();

    /// <summary>
    /// When set, the next UpdateTab reapplies highlights, info text, fuel text and the jump button
    /// without rebuilding the map objects. UpdateTab also raises it itself after each rebuild.
    /// </summary>
    internal static bool NeedUpdateAfterObjectSelect;
    private StarSystem _selectedSystem;
    private Instance _selectedInstance;
    private LineRenderer _courseOfJumpToSystem;
    private LineRenderer _courseOfJumpToInstance;
    private LineRenderer _routeLineRenderer;
    /// <summary>
    /// Fuel cost of the jump to the current target. The solar branch sets it to 1; the systems
    /// branch computes it from the two system positions. Jump compares it with current fuel.
    /// </summary>
    private int _neededFuelCount = 0;
    private LineRenderer _jumpRadiusLineRenderer;
    /// <summary>
    /// Passed by ref to MapObjectLogic, so it is reset to 52 before each call instead of being
    /// trusted to keep its value.
    /// </summary>
    private int _jumpRadiusSegments;
    /// <summary>
    /// Center and radii of the jump-range circle. They are fields because the circle helper takes
    /// them by ref.
    /// </summary>
    private float _xradius, _yradius, _xcenter, _ycenter;

    private const string WITHOUT_ROUTE_TEXT = "Выделите пункт назначения для возможности построения маршрута";

    /// <summary>
    /// Lets the tab system tell the two map tabs apart by this instance's mode.
    /// </summary>
    public override FastUIType TabType
    {
        get
        {
            return _isSystemsNotSolarMap ? FastUIType.MapSystems : FastUIType.MapSolar;

        }
    }

    /// <summary>
    /// The order matters: OnEnable checks references, and StartInit fetches the line renderers that
    /// UpdateTab draws on. Both must finish before base.InitTab and the first UpdateTab.
    /// </summary>
    public override void InitTab(TabTitleButton tabTitleButton)
    {
        OnEnable();
        StartInit();
        base.InitTab(tabTitleButton);
        UpdateTab();
    }

    /// <summary>
    /// Has three stages. A rebuild guarded by NeedUpdate recreates the map objects. A refresh
    /// guarded by NeedUpdateAfterObjectSelect sets highlights, texts and the jump button. Line
    /// drawing runs on every call.
    /// </summary>
    public override void UpdateTab()
    {
        CurrentSelectedSystemsNotSolarMap = _isSystemsNotSolarMap;

        MainController.MapState = _isSystemsNotSolarMap ? MapStateEnum.SystemsMap : MapStateEnum.SolarMap;
        // A missing _selectedSystem also triggers this reset, so the first call after init always
        // rebuilds. The target is reset to the character's own system and location.
        if (_selectedSystem == null || NeedUpdate)
        {
            SelectedInstanceId = MainDataModel.CurrentCharacter.InstanceID;
            SelectedSystemId = MainDataModel.CurrentCharacter.SystemID;
            _selectedSystem = MainDataModel.StarSystems.FirstOrDefault(item => item.SystemsID == SelectedSystemId);
            if (_selectedSystem == null)
            {
                Debug.LogError("system == null");
                // Returning here skips all later stages, including line drawing, so nothing is
                // redrawn until a system matching the character's SystemID exists.
                return;
            }

            ButtonsUpdate();

            // Forces the rebuild below even when entry was caused only by a null _selectedSystem.
            NeedUpdate = true;
        }

        if (NeedUpdate)
        {
            NeedUpdate = false;
            _beforeJumpText.gameObject.SetActive(true);
            // When this runs, _selectedSystem is the character's current system, so the route is
            // compared with where the player is now. Example: with route [3, 7, 9], a player at 9
            // clears the route, and a player at 7 is not at its start, so the route is replaced by
            // PathFinderHelper.GetNewRoute(9). A one-entry route is always cleared.
            if (MainController.Route.Count > 0)
            {
                if (MainController.Route.Count == 1 || _selectedSystem.SystemsID == MainController.Route[MainController.Route.Count - 1])
                {
                    MainController.Route = new List<int>();
                    _routeLabel.text = WITHOUT_ROUTE_TEXT;
                }
                else
                {
                    if (_selectedSystem.SystemsID != MainController.Route[0])
                    {
                        MainController.Route = PathFinderHelper.GetNewRoute(MainController.Route[MainController.Route.Count - 1]);
                    }
                }
            }
            // The jump button is hidden until the refresh stage below decides whether a jump is
            // allowed. The before-jump hint is shown in its place.
            _jumpButton.gameObject.SetActive(false);
            _beforeJumpText.gameObject.SetActive(!_jumpButton.gameObject.activeSelf);
            _neededFuelText.gameObject.SetActive(false);
            ButtonsUpdate();

            //-------------- ОПРЕДЕЛЕНИЕ СОСТОЯНИЯ КАРТЫ
            while (MainObjectScript.SolarSystemObjectList.Count > 0)
            {
                Destroy(MainObjectScript.SolarSystemObjectList[0]);
                MainObjectScript.SolarSystemObjectList.Remove(MainObjectScript.SolarSystemObjectList[0]);
            }

            MainObjectScript.SolarSystemObjectList = new List<GameObject>();
            // Solar map: loads the selected system's locations and spawns one object per star,
            // planet, moon or asteroid belt. Any exception during loading or spawning is caught
            // and logged, leaving whatever was spawned so far.
            if (MainController.MapState == MapStateEnum.SolarMap)
            {
                try
                {
                    _selectedSystem.Instance = mapStorageHelper.LoadInstanceData(_selectedSystem.SystemsID);

                    _selectedInstance = _selectedSystem.Instance.FirstOrDefault(item => item.InstanceID == SelectedInstanceId);
                    // Centers the camera on the selected location's start coordinates. The camera
                    // sits at z -15, in front of objects at z 10 and lines at z 11.
                    MainObjectScript.MainCamera.transform.position = new Vector3((float)_selectedInstance.StartX, (float)_selectedInstance.StartY, -15f);

                    SqlAdapter.Instance star = _selectedSystem.Instance.FirstOrDefault(s => s.OrbitNumber == 0 && s.InstanceBackgroundType == InstanceBackgroundType.Star && s.SubOrbitNumber == 0);
                    GameObject screenObj = null;
                    int planetsCount = 0;
                    int asteroidBeltCount = 0;
                    int starCount = 0;
                    MapObjectLogic logic = null;

                    // Instance types other than star, planet or moon, and asteroid belt spawn
                    // nothing. For those, needNoNulling stays false.
                    for (int i = 0; i < _selectedSystem.Instance.Count(); i++)
                    {
                        bool needNoNulling = false;
                        SqlAdapter.Instance instance = _selectedSystem.Instance.ToList()[i];
                        if (instance.InstanceBackgroundType == InstanceBackgroundType.Star)
                        {
                            starCount++;
                            // A subtype of 0, or one larger than the prefab list, indexes outside
                            // the list. The exception lands in the catch below.
                            screenObj = Instantiate(_starPrefabList[instance.InstanceSubType - 1]);
                            logic = screenObj.GetComponent<MapObjectLogic>();
                            logic._nameText.text = "Star - " + starCount;
                            needNoNulling = true;
                        }
                        else if (instance.InstanceBackgroundType == InstanceBackgroundType.PlanetOrMoon)
                        {
                            planetsCount++;
                            SqlAdapter.Station station = MainDataModel.Stations.FirstOrDefault(s => s.SystemsID == instance.SystemsID && s.InstanceID == instance.InstanceID);
                            // A nonzero SubOrbitNumber marks a moon. For a planet, the prefab
                            // depends on whether a station exists at that system and location.
                            if (instance.SubOrbitNumber > 0)
                            {
                                screenObj = Instantiate(_moonPrefab);
                            }
                            else
                            {
                                screenObj = Instantiate((station != null ? _planetWithStationPrefab : _planetPrefab));
                            }

                            logic = screenObj.GetComponent<MapObjectLogic>();
                            logic._nameText.text = instance.InstanceName + (station != null ? ("\n" + station.StationName) : string.Empty);
                            needNoNulling = true;
                        }
                        else if (instance.InstanceBackgroundType == InstanceBackgroundType.AsteroidBelt)
                        {
                            asteroidBeltCount++;
                            screenObj = Instantiate(_asteroidBeltPrefab);
                            logic = screenObj.GetComponent<MapObjectLogic>();
                            logic._nameText.text = "Asteroid Belt - " + asteroidBeltCount;
                            needNoNulling = true;
                        }

                        // screenObj keeps its value from the previous loop pass, so needNoNulling
                        // is what stops a skipped instance from placing the previous object again.
                        if (needNoNulling && screenObj != null)
                        {
                            // The "SystemsID_InstanceID" name is how the refresh stage finds the
                            // object of the character's current location.
                            screenObj.name = instance.SystemsID + "_" + instance.InstanceID;
                            screenObj.transform.parent = MainObjectScript.GlobalSolarMapObjects.transform;
                            Vector position = MapHelper.GetSpaceMapObjectPosition(ref instance);
                            screenObj.transform.position = new Vector3((float)position.x, (float)position.y, 10f);
                            // Moons get the position of the planet sharing their OrbitNumber with
                            // SubOrbitNumber 0 as their radius center. Planets use the origin. A
                            // moon with no such planet gets no radius values.
                            if (instance.InstanceBackgroundType == InstanceBackgroundType.PlanetOrMoon)
                            {
                                if (instance.SubOrbitNumber > 0)
                                {
                                    SqlAdapter.Instance planet = _selectedSystem.Instance.FirstOrDefault(inst => inst.SubOrbitNumber == 0 && inst.OrbitNumber == instance.OrbitNumber);
                                    if (planet != null)
                                    {
                                        Vector planetPosition = MapHelper.GetSpaceMapObjectPosition(ref planet);
                                        logic.SetRadiusDrawValues(planetPosition.x, planetPosition.y);

                                    }
                                }
                                else
                                {
                                    logic.SetRadiusDrawValues(0, 0);
                                }
                            }

                            MainObjectScript.SolarSystemObjectList.Add(screenObj);
                        }
                    }
                }
                catch
                {
                    Debug.LogError("Информация о системных локациях не найдена.");
                }
            }
            else if (MainController.MapState == MapStateEnum.SystemsMap)
            {

                GameObject oldSelectedObject = MainObjectScript.SystemsMapObjectList.FirstOrDefault(item => item.GetComponent<MapObjectLogic>() != null && item.GetComponent<MapObjectLogic>().IsSelected);
                if (oldSelectedObject != null) oldSelectedObject.GetComponent<MapObjectLogic>().IsSelected = false;

                MainObjectScript.MainCamera.transform.position = new Vector3((float)_selectedSystem.X, (float)_selectedSystem.Y, -15f);
                _xcenter = (float)_selectedSystem.X;
                _ycenter = (float)_selectedSystem.Y;

                // The circle radius is the smaller of the equipment's maximum jump range and the
                // current fuel. Example: with range 10 and fuel 6, maxDistance is 6.
                double maxDistance = StaticValues.GetMaxJumpRange(MainDataModel.PlayerShip.UserShipEquipment);
                if (MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel < maxDistance)
                {
                    maxDistance = MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel;
                }

                // The radius is the helper's distance from the center to a point maxDistance
                // further along x. Both radii are equal, so the circle is round.
                _xradius = _yradius = (float)MathHelper.GetDistanceBetweenTwoPoints(_xcenter, _ycenter, _xcenter + maxDistance, _ycenter);
                _jumpRadiusSegments = 52;

                MapObjectLogic.CreatePoints(_jumpRadiusLineRenderer, ref _jumpRadiusSegments, ref _xradius, ref _yradius, ref _xcenter, ref _ycenter);

            }
            ButtonsUpdate();
            // Every rebuild is followed by a refresh of texts and highlights in the same call.
            NeedUpdateAfterObjectSelect = true;
        }
        if (NeedUpdateAfterObjectSelect)
        {
            NeedUpdateAfterObjectSelect = false;
        

            // Solar refresh: marks the character's own location object as current, looking it up
            // by its "SystemsID_InstanceID" name, and shows the selected location.
            if (MainController.MapState == MapStateEnum.SolarMap && _selectedSystem.Instance != null)
            {
                _selectedInstance = _selectedSystem.Instance.FirstOrDefault(item => item.InstanceID == SelectedInstanceId);
                GameObject oldCurrentObject = MainObjectScript.SolarSystemObjectList.FirstOrDefault(item => item.name == (MainDataModel.CurrentCharacter.SystemID + "_" + MainDataModel.CurrentCharacter.InstanceID));
                if (oldCurrentObject != null)
                {
                    oldCurrentObject.GetComponent<MapObjectLogic>().IsCurrentObject = true;
                }
                else
                {
                    Debug.LogError("System current error");
                }

                _infoText.text = "Карта системы. Система " + _selectedSystem.Name + " (Вы в системе " + MainDataModel.StarSystems.FirstOrDefault(item => item.SystemsID == MainDataModel.CurrentCharacter.SystemID).Name + ")" +
                 "\n" + "Выбрана локация " + _selectedInstance?.InstanceName;
                // A jump inside a system costs a fixed 1 fuel. The button needs: not docked,
                // target in the character's own system, a location other than the current one, and
                // at least 1 fuel.
                _neededFuelCount = 1;
                _jumpButton.gameObject.SetActive(!MainDataModel.CurrentCharacter.InStation && SelectedSystemId == MainDataModel.CurrentCharacter.SystemID && SelectedInstanceId != MainDataModel.CurrentCharacter.InstanceID && !(MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel < _neededFuelCount));
                // The fuel line shows even when fuel is short, as long as the target is another
                // location in the character's system.
                _neededFuelText.gameObject.SetActive(SelectedSystemId == MainDataModel.CurrentCharacter.SystemID && !(SelectedInstanceId == MainDataModel.CurrentCharacter.InstanceID));
                _neededFuelText.text = "Топлива необходимо для прыжка: " + _neededFuelCount;
                _beforeJumpText.gameObject.SetActive(!_jumpButton.gameObject.activeSelf);
            }
            else if (MainController.MapState == MapStateEnum.SystemsMap)
            {
                // Systems refresh: moves the current-object highlight to the object named "System"
                // plus the character's SystemID. It also reloads _selectedSystem from
                // SelectedSystemId, so a target picked on the map takes effect here.
                GameObject oldPlayersObject = MainObjectScript.SystemsMapObjectList.FirstOrDefault(item => item.GetComponent<MapObjectLogic>() != null && item.GetComponent<MapObjectLogic>().IsCurrentObject);
                if (oldPlayersObject != null) oldPlayersObject.GetComponent<MapObjectLogic>().IsCurrentObject = false;
                GameObject newPlayersObject = MainObjectScript.SystemsMapObjectList.FirstOrDefault(item => item.name == "System" + MainDataModel.CurrentCharacter.SystemID);
                _selectedSystem = MainDataModel.StarSystems.FirstOrDefault(item => item.SystemsID == SelectedSystemId);
                if (newPlayersObject != null) newPlayersObject.GetComponent<MapObjectLogic>().IsCurrentObject = true;
                StarSystem playersSystem = MainDataModel.StarSystems.FirstOrDefault(item => item.SystemsID == MainDataModel.CurrentCharacter.SystemID);

                _infoText.text = "Звездная карта. (Вы в системе " + playersSystem.Name + ")" + "\n" + "Выбрана система " + _selectedSystem.Name;

                double resultDistance = MathHelper.GetDistanceBetweenSystems(playersSystem.X, playersSystem.Y, _selectedSystem.X, _selectedSystem.Y);
                // Range is checked against the equipment's maximum jump range only. Fuel is
                // checked separately in the button condition, so a reachable system can still show
                // its fuel cost with the button hidden.
                if (resultDistance <= StaticValues.GetMaxJumpRange(MainDataModel.PlayerShip.UserShipEquipment))
                {
                    _neededFuelCount = MathHelper.GetNeededFuelForJumpToSystem(playersSystem.X, playersSystem.Y, _selectedSystem.X, _selectedSystem.Y);
                    _jumpButton.gameObject.SetActive(!MainDataModel.CurrentCharacter.InStation && SelectedSystemId != MainDataModel.CurrentCharacter.SystemID && !(MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel < _neededFuelCount));
                    _neededFuelText.gameObject.SetActive(!(SelectedSystemId == MainDataModel.CurrentCharacter.SystemID));
                    _neededFuelText.text = "Топлива необходимо для прыжка: " + _neededFuelCount;
                }
                else
                {
                    _jumpButton.gameObject.SetActive(false);
                    _neededFuelText.gameObject.SetActive(false);
                }
                _beforeJumpText.gameObject.SetActive(!_jumpButton.gameObject.activeSelf);
            }
            ButtonsUpdate();
        }


        // The route line gets one point per route entry, at each system's position on z 11. An
        // entry with no matching system leaves that point where it was.
        if (MainController.MapState == MapStateEnum.SystemsMap)
        {
            if (MainController.Route.Count > 0)
            {
                _routeLineRenderer.startColor = UnityEngine.Color.green;
                _routeLineRenderer.endColor = UnityEngine.Color.green;
                _routeLineRenderer.positionCount = MainController.Route.Count;
                for (int i = 0; i < MainController.Route.Count; i++)
                {
                    StarSystem system = MainDataModel.StarSystems.FirstOrDefault(item => item.SystemsID == MainController.Route[i]);
                    if (system != null)
                    {
                        _routeLineRenderer.SetPosition(i, new UnityEngine.Vector3((float)system.X, (float)system.Y, 11));
                    }
                }
            }
            else
            {
                // An empty route keeps positionCount and moves every point to the origin, which
                // collapses the line instead of removing it.
                for (int i = 0; i < _routeLineRenderer.positionCount; i++)
                {
                    _routeLineRenderer.SetPosition(i, UnityEngine.Vector3.zero);
                }
            }
        }
        // Index 0 of each course line is the player's position and index 1 is the target. On the
        // solar map, point 0 keeps its old value if the player's location is not in the loaded
        // list.
        if (MainController.MapState == MapStateEnum.SolarMap && _selectedSystem.Instance != null && _selectedInstance != null)
        {
            _courseOfJumpToInstance.startColor = UnityEngine.Color.red;
            _courseOfJumpToInstance.endColor = UnityEngine.Color.red;
            SqlAdapter.Instance playersInst = _selectedSystem.Instance.FirstOrDefault(item => item.InstanceID == MainDataModel.CurrentCharacter.InstanceID);
            if (playersInst != null)
            {
                _courseOfJumpToInstance.SetPosition(0, new UnityEngine.Vector3((float)playersInst.CurrentX, (float)playersInst.CurrentY, 11));
            }
            _courseOfJumpToInstance.SetPosition(1, new UnityEngine.Vector3((float)_selectedInstance.CurrentX, (float)_selectedInstance.CurrentY, 11));
        }
        else if (MainController.MapState == MapStateEnum.SystemsMap)
        {
            _courseOfJumpToSystem.startColor = UnityEngine.Color.red;
            _courseOfJumpToSystem.endColor = UnityEngine.Color.red;
            _courseOfJumpToSystem.SetPosition(0, new Vector3((float)MainDataModel.StarSystems.FirstOrDefault(item => item.SystemsID == MainDataModel.CurrentCharacter.SystemID).X,
                (float)MainDataModel.StarSystems.FirstOrDefault(item => item.SystemsID == MainDataModel.CurrentCharacter.SystemID).Y, 11));
            _courseOfJumpToSystem.SetPosition(1, new Vector3((float)_selectedSystem.X, (float)_selectedSystem.Y, 11));
        }
    }

    /// <summary>
    /// The character's system or location id is switched to the target before the server's reply,
    /// depending on the map mode. WarpInfoUIViewLogic records the start ids before the switch and
    /// the finish ids after it. With too little fuel nothing is sent, but the view still switches
    /// and the map still closes.
    /// </summary>
    public void Jump()
    {
        _jumpButton.gameObject.SetActive(false);
        _beforeJumpText.gameObject.SetActive(!_jumpButton.gameObject.activeSelf);
        _neededFuelText.gameObject.SetActive(false);

        MainDataModel.JumpRotate = true;
        MainObjectScript.UpdateWarpInfo();
        if (MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel >= _neededFuelCount)
        {
            WarpInfoUIViewLogic.StartSystemId = MainDataModel.CurrentCharacter.SystemID;
            WarpInfoUIViewLogic.StartInstanceId = MainDataModel.CurrentCharacter.InstanceID;

            if (MainController.MapState == MapStateEnum.SystemsMap)
            {
                MainDataModel.CurrentCharacter.SystemID = MapTab.SelectedSystemId; // to end jump
            }
            else if (MainController.MapState == MapStateEnum.SolarMap)
            {
                MainDataModel.CurrentCharacter.InstanceID = MapTab.SelectedInstanceId;  // to end jump
            }

            WarpInfoUIViewLogic.FinishSystemId = MainDataModel.CurrentCharacter.SystemID;
            WarpInfoUIViewLogic.FinishInstanceId = MainDataModel.CurrentCharacter.InstanceID;

            netAPP.LoginServerClient.IsWaitingForNewInstanceConnect = true;
            // Sends only the destination ids. IsWaitingForNewInstanceConnect is raised first, so
            // the login client expects the reconnect that follows the jump.
            MainController.AppServerClient.send(CommandEnum.Jump, new Instance() { InstanceID = MainDataModel.CurrentCharacter.InstanceID, SystemsID = MainDataModel.CurrentCharacter.SystemID });
        }
        if (MainController.GameState == GameStateEnum.GameOnSpace)
        {
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.InSpaceView);
        }
        else if (MainController.GameState == GameStateEnum.GameOnStation)
        {
            Debug.LogError("!!???такое бывает? 1");
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.StationOnlyDockView);
        }

        FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
        // Setting MapState to Empty makes the next UpdateTab draw nothing on either map.
        if (MainController.MapState != MapStateEnum.Empty)
        {
            MainController.MapState = MapStateEnum.Empty; // Чтобы начал "исчезать" при прыжке.
        }
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// The next UpdateTab writes the new mode into MapState, and NeedUpdate makes it rebuild the
    /// scene for that mode.
    /// </summary>
    public void SelectOtherMapType()
    {
        _isSystemsNotSolarMap = !_isSystemsNotSolarMap;
        NeedUpdate = true;
    }

    /// <summary>
    /// Does nothing when the selected system is the character's own. Otherwise it hides the route
    /// buttons, asks PathFinderHelper for a route to the selected system, and shows the jump count
    /// as entries minus one. Example: route [3, 7, 9] shows 2.
    /// </summary>
    public void GetPath()
    {
        if (_selectedSystem.SystemsID != MainDataModel.CurrentCharacter.SystemID)
        {
            HideRouteButtons();
            MainController.Route = PathFinderHelper.GetNewRoute(_selectedSystem);

            if (MainController.Route.Count() == 0)
            {
                Debug.Log("АЛЕРТ СДЕЛАТЬ: Путь не найден.");
                _routeLabel.text = WITHOUT_ROUTE_TEXT;
            }
            else
            {
                _routeLabel.text = "Прыжков из пункта А и в пункт Б осталось: " + (MainController.Route.Count - 1);
            }
            NeedUpdate = true;
        }
    }

    /// <summary>
    /// Removes this character's saved route, matched by character name, from the user settings and
    /// writes the settings to file before emptying the in-memory route.
    /// </summary>
    public void ClearRoute()
    {
        HideRouteButtons();
        CharacterRoute characterRoute = MainController.UserSettings.RoutesOfCharacters.FirstOrDefault(r => r.CharacterName == MainDataModel.CurrentCharacter.Name);
        if (characterRoute != null)
        {
            MainController.UserSettings.RoutesOfCharacters.Remove(characterRoute);
        }

        new FileService().SaveUserSettingsData(MainController.UserSettings);
        MainController.Route = new List<int>();
        _routeLabel.text = WITHOUT_ROUTE_TEXT;
        NeedUpdate = true;
    }

    public void CloseMap()
    {
        MainController.MapState = MapStateEnum.Empty;
        ViewGlobalController.CloseView();
    }

    /// <summary>
    /// Unity calls this on enable, and InitTab calls it explicitly as well. Each missing inspector
    /// reference is logged and disables the component, which stops Update from calling UpdateTab
    /// every frame.
    /// </summary>
    private void OnEnable()
    {
        if ((_starPrefabList == null) || (_starPrefabList.Count == 0))
        {
            Debug.Log("_starPrefabList is not set.");
            enabled = false;
        }

        if (!_planetPrefab)
        {
            Debug.Log("_planetPrefab is not set.");
            enabled = false;
        }

        if (!_planetWithStationPrefab)
        {
            Debug.Log("_planetWithStationPrefab is not set.");
            enabled = false;
        }

        if (!_asteroidBeltPrefab)
        {
            Debug.Log("_asteroidBeltPrefab is not set.");
            enabled = false;
        }

        if (!_eventLocationPrefab)
        {
            Debug.Log("_eventLocationPrefab is not set.");
            enabled = false;
        }

        if (_jumpButton == null)
        {
            Debug.Log("JumpButton is not set.");
            enabled = false;
        }

        if (_beforeJumpText == null)
        {
            Debug.Log("_beforeJumpText is not set.");
            enabled = false;
        }

        //---- если мап режим. Set для кнопок
        if (_isSystemsNotSolarMap)
        {
            if (_routeLabel == null)
            {
                Debug.Log("_routeLabel is not set.");
                enabled = false;
            }

            if (_createRouteButton == null)
            {
                Debug.Log("_createRouteButton is not set.");
                enabled = false;
            }

            if (_clearRouteButton == null)
            {
                Debug.Log("_cancelRouteButton is not set.");
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Each course line renderer gets a new material using the "Custom/VertexColors" shader, so the
    /// start and end colors set later are what draw.
    /// </summary>
    private void StartInit()
    {
        _courseOfJumpToSystem = MainObjectScript.GlobalSystemsMapObjects.GetComponent<LineRenderer>();
        _courseOfJumpToSystem.material = new Material(Shader.Find("Custom/VertexColors"));

        _courseOfJumpToInstance = MainObjectScript.GlobalSolarMapObjects.GetComponent<LineRenderer>();
        _courseOfJumpToInstance.material = new Material(Shader.Find("Custom/VertexColors"));

        _routeLineRenderer = MainObjectScript.GlobalRouteMapObjects.GetComponent<LineRenderer>();
        _routeLineRenderer.material = new Material(Shader.Find("Custom/VertexColors"));

        _jumpRadiusLineRenderer = MainObjectScript.GlobalJumpRadiusMapObject.GetComponent<LineRenderer>();
        _jumpRadiusSegments = 52;
        _jumpRadiusLineRenderer.startColor = Color.green;
        _jumpRadiusLineRenderer.endColor = Color.green;
        // Sets up the jump-range circle's renderer with 52 segments. UpdateTab later passes the
        // same count again when it fills in the points.
        MapObjectLogic.SetInitForOrbitLineRenderer(ref _jumpRadiusLineRenderer, MainObjectScript.GlobalJumpRadiusMapObject, ref _jumpRadiusSegments);

        // Restores this character's saved route, matched by character name, so it is drawn and
        // checked on the first UpdateTab.
        MainController.Route = PathFinderHelper.LoadPathFromSettings(MainDataModel.CurrentCharacter.Name);
    }

    /// <summary>
    /// Runs UpdateTab every frame. The two flags keep most frames down to line drawing.
    /// </summary>
    private void Update()
    {
        UpdateTab();
    }

    private void HideRouteButtons()
    {
        _createRouteButton.gameObject.SetActive(false);
        _clearRouteButton.gameObject.SetActive(false);
        _routeLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// The create button shows on the systems map when the selected system is not the character's
    /// own. The clear button shows only when create is hidden, the map is the systems map, and a
    /// route exists. The label is evaluated before the clear button is updated, so it reads that
    /// button's previous state.
    /// </summary>
    private void ButtonsUpdate()
    {
        _createRouteButton.gameObject.SetActive(_selectedSystem.SystemsID != MainDataModel.CurrentCharacter.SystemID && MainController.MapState == MapStateEnum.SystemsMap);
        _routeLabel.gameObject.SetActive(!_createRouteButton.gameObject.activeSelf && !_clearRouteButton.gameObject.activeSelf);
        _clearRouteButton.gameObject.SetActive(!_createRouteButton.gameObject.activeSelf && MainController.MapState == MapStateEnum.SystemsMap && MainController.Route.Count > 0);
    }

}
