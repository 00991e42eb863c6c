/*
 * Bootstraps the game client and then keeps the Unity scene in step with the shared data model
 * every frame. OnEnable checks the inspector references. Start copies them into static fields for
 * the static helpers, starts the login connection, loads text, item, map and station data, builds
 * the star map and the market, skill and scheme trees. Update consumes one-shot static flags and
 * creates GameObjects for model entries whose WithGameObject is false. It destroys those whose
 * CharacterName holds the "#remove_#" marker and switches scene roots, fades, notifications,
 * alerts and respawn timers by state. Model entries and scene objects are paired by names built
 * identically on creation and removal.
 */
using netAPP;
using SqlAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Most state lives in static fields, so values written by Start are seen by every caller; the
/// serialized private fields exist mainly to be copied into those statics.
/// </summary>
public class MainObjectScript : MonoBehaviour
{


    #region Сетевые переменные

    /// <summary>
    /// Static copy of IsOfflineTest, set at the start of Start; when true, Start creates no login
    /// client and neither loads settings nor connects.
    /// </summary>
    internal static bool OfflineTest = false;

    /// <summary>
    /// Set to true when loading the settings or the first connect throws inside Start; nothing in
    /// this class sets it back to false.
    /// </summary>
    internal static bool ClientConnectError = false;

    /// <summary>
    /// Inspector value read once in Start into OfflineTest; changing it afterwards has no effect on
    /// the static.
    /// </summary>
    public bool IsOfflineTest;

    /// <summary>
    /// Copied into LoggerHelper.UseFile in Start, after LoggerHelper.InitErrorList has already run.
    /// </summary>
    public bool LoggingUseFile;

    public bool LoggingToErrorConsole;

    /// <summary>
    /// Inspector source for the static IsEditMode, copied in Start.
    /// </summary>
    [SerializeField]
    private bool _isEditMode;

    /// <summary>
    /// When true, Start skips creating the per-station objects and Update keeps the space objects
    /// visible while the systems map is open.
    /// </summary>
    public static bool IsEditMode;

    #endregion

    #region Игровые переменные

    /// <summary>
    /// One-shot request flag: Update clears it and reloads the location by calling
    /// MainPlayerController.LoadLocation with true and then with false in the same frame.
    /// </summary>
    internal static bool ReloadLocation = false;

    /// <summary>
    /// One-shot request flag: Update rebuilds the player ship GameObject from
    /// MainDataModel.PlayerShip and clears the flag only after the build is complete.
    /// </summary>
    internal static bool CreatePlayerShip = false;

    /// <summary>
    /// Состояния вывода кораблей в стыковочном окне слева
    /// </summary>
    internal static DockPlatform LeftDockPlatform = null;

    /// <summary>
    /// Состояния вывода кораблей в стыковочном окне в центре
    /// </summary>
    internal static DockPlatform YourDockPlatform = null;

    /// <summary>
    /// Состояния вывода кораблей в стыковочном окне справа
    /// </summary>
    internal static DockPlatform RightDockPlatform = null;

    /// <summary>
    /// Update resets this to empty on every frame it is non-empty, so a value written elsewhere
    /// survives at most until the next Update.
    /// </summary>
    internal static string ExceptionForLogString = string.Empty;

    /// <summary>
    /// Set to request the undock transition; Update clears it and runs UndockFly exactly once per
    /// request.
    /// </summary>
    internal static bool IsUndocking = false;

    /// <summary>
    /// Update consumes this flag only while GameState is GameOnStation, refreshing the central dock
    /// platform with the station storage count; in other states it waits.
    /// </summary>
    internal static bool IsNeedDockContainersUpdate = false;

    #endregion

    #region Игровые объекты

    /// <summary>
    /// Scripts of other players' ships created by Update; entries are found for removal by
    /// GameObject name, and destroyed entries are purged before each removal pass.
    /// </summary>
    internal static List<ShipLogic> ShipObjectList = new List<ShipLogic>();

    /// <summary>
    /// Wreck scripts created by AddWreckObject and pruned by DeleteWreckObject.
    /// </summary>
    internal static List<WreckLogic> WreckObjectList = new List<WreckLogic>();

    /// <summary>
    /// Replaced in Start by the inspector list, so this empty list is only seen before Start runs.
    /// </summary>
    internal static List<Sprite> FractionSpriteList = new List<Sprite>();

    /// <summary>
    /// Содержит все контейнеры, пей-в-карго
    /// </summary>
    internal static List<ContainerLogic> ContainerObjectList = new List<ContainerLogic>();

    /// <summary>
    /// Содержит все астероиды, которые можно рубить
    /// </summary>
    internal static List<AsteroidLogic> AsteroidObjectList = new List<AsteroidLogic>();

    /// <summary>
    /// Содержит все звездные системы, без их содержимого
    /// </summary>
    internal static List<GameObject> SystemsMapObjectList = new List<GameObject>();

    /// <summary>
    /// Содержит игровые объекты внутри солнечной системы, станции, планеты и т.п.
    /// </summary>
    internal static List<GameObject> SolarSystemObjectList = new List<GameObject>();

    /// <summary>
    /// Содержит локальные игровые объекты внутри инстанса(0,0 лок.координаты), станции, сращательные объекты ивенты
    /// </summary>
    internal static List<GameObject> InstanceObjectList = new List<GameObject>();

    #endregion

    #region внутреннее состояние

    /// <summary>
    /// Game state seen on the previous Update; comparing against it detects each state change once,
    /// which is when the fade image is turned off after SelfDestructFade.
    /// </summary>
    internal static GameStateEnum LastGameState = GameStateEnum.Login;

    /// <summary>
    /// Loaded in Start from the Dialogs text data; if the load throws, the previous contents,
    /// initially empty, are kept.
    /// </summary>
    internal static Dictionary<string, string> KeyCodeDialog = new Dictionary<string, string>();

    /// <summary>
    /// Loaded in the same try right after KeyCodeDialog, so a failure loading dialogs also leaves
    /// this one unloaded.
    /// </summary>
    internal static Dictionary<string, string> KeyCodeUIText = new Dictionary<string, string>();

    /// <summary>
    /// Star-map link lines; Start treats each entry's SystemA and SystemB as 1-based positions in
    /// MainDataModel.StarSystems.
    /// </summary>
    internal static List<SystemsRefLine> SystemsRefLines = new List<SystemsRefLine>();

    #endregion

    #region Данные, перносимые на префабы

    #region Списки префабов
    /// <summary>
    /// Copied into FractionSpriteList in Start; OnEnable does not check it.
    /// </summary>
    [SerializeField]
    private List<Sprite> _fractionSpriteList;

    /// <summary>
    /// Single prefab used for every container; OnEnable disables the component if it is missing.
    /// </summary>
    [SerializeField]
    private GameObject _containerPrefab;

    /// <summary>
    /// Indexed directly by asteroid ViewType in GetPrefabForAsteroid, so every ViewType must be a
    /// valid index into this list.
    /// </summary>
    [SerializeField]
    private List<GameObject> _asteroidPrefabList;
    #endregion

    #region Отдельные префабы

    /// <summary>
    /// Used in Start for the per-station objects and, through the static StationPrefab, by
    /// ReLoadInstanceObjects.
    /// </summary>
    [SerializeField]
    private GameObject _stationPrefab;

    /// <summary>
    /// Used in Start for star systems that are not the SystemA of any link line.
    /// </summary>
    [SerializeField]
    private GameObject _systemPrefab;

    /// <summary>
    /// Used for star systems that start a link; its LineRenderer, when present, draws the link.
    /// OnEnable does not check it.
    /// </summary>
    [SerializeField]
    private GameObject _systemWithLinePrefab;


    /// <summary>
    /// Exposed as NavigationBeaconPrefab for the static AddBeaconObject; OnEnable does not check
    /// it.
    /// </summary>
    [SerializeField]
    private GameObject _navigationBeaconPrefab;

    internal static GameObject NavigationBeaconPrefab;

    /// <summary>
    /// Exposed statically as ExlosionParticleSystem; if it is missing, OnEnable disables the
    /// component.
    /// </summary>
    [SerializeField]
    private ParticleSystem _exlosionParticleSystem;

    internal static ParticleSystem ExlosionParticleSystem;

    #endregion

    #region Иерархия объектов

    /// <summary>
    /// Scene root that Update shows only on station with no map open.
    /// </summary>
    [SerializeField]
    private GameObject _stationObjects;

    /// <summary>
    /// Scene root shown in space with no map open, or on the systems map in edit mode.
    /// </summary>
    [SerializeField]
    private GameObject _spaceObjects;


    /// <summary>
    /// Root shown only while the solar map is open.
    /// </summary>
    [SerializeField]
    private GameObject _solarMapObjects;

    /// <summary>
    /// Exposed as GlobalRouteMapObjects; OnEnable does not check it.
    /// </summary>
    [SerializeField]
    private GameObject _routeMapObjects;

    /// <summary>
    /// Parent of the star-system objects created in Start; shown only while the systems map is
    /// open.
    /// </summary>
    [SerializeField]
    private GameObject _systemsMapObjects;
    #endregion

    #region Объекты со скриптами, должны быть выставлены в инсп

    /// <summary>
    /// Parent for the player ship, other ships, wrecks, asteroids and containers created in Update.
    /// </summary>
    [SerializeField]
    private GameObject _shipsForSpace;

    /// <summary>
    /// Current player ship GameObject; when CreatePlayerShip is set, Update destroys the previous
    /// one before creating a new one.
    /// </summary>
    internal static GameObject PlayerShipGO;

    /// <summary>
    /// Taken from the player ship's ShipLogic at creation and replaced on every rebuild, as is
    /// PlayerShipSprite.
    /// </summary>
    internal static GameObject PlayerShipRenderer;
    internal static GameObject PlayerShipSprite;

    /// <summary>
    /// Exposed as GlobalInstanceObjects; parent of the stations and beacons created for the current
    /// instance.
    /// </summary>
    [SerializeField]
    private GameObject _instanceObjects;

    /// <summary>
    /// Exposed as GlobalJumpRadiusMapObject; OnEnable does not check it.
    /// </summary>
    [SerializeField]
    private GameObject _jumpRadiusMapObject;

    internal static GameObject GlobalSolarMapObjects;

    internal static GameObject GlobalRouteMapObjects;

    internal static GameObject GlobalSystemsMapObjects;

    internal static GameObject GlobalInstanceObjects;

    internal static GameObject GlobalJumpRadiusMapObject;

    /// <summary>
    /// The three platforms are copied to the static dock platform fields in Start; OnEnable checks
    /// none of them.
    /// </summary>
    [SerializeField]
    private DockPlatform _leftDockPlatform;

    [SerializeField]
    private DockPlatform _yourDockPlatform;

    [SerializeField]
    private DockPlatform _rightDockPlatform;

    /// <summary>
    /// Copied to MainCamera in Start.
    /// </summary>
    [SerializeField]
    private Camera _mainGameCamera;

    /// <summary>
    /// Full-screen fade image driven by Update during warp and self-destruct; its child Text, if
    /// any, follows its alpha.
    /// </summary>
    [SerializeField]
    private Image _mainFadeImage;

    /// <summary>
    /// Copied to StarfieldLogic, which ReLoadInstanceObjects uses to change the nebula for the
    /// system.
    /// </summary>
    [SerializeField]
    private Starfield _starfieldLogic;

    /// <summary>
    /// Exposed through the private static BigShipObject, which ReLoadInstanceObjects shows for a
    /// single system and instance pair.
    /// </summary>
    [SerializeField]
    private GameObject _bigShipObject;

    private static GameObject BigShipObject;

    internal static GameObject StationPrefab;

    #endregion

    #endregion

    #region Для каждого клиента

    internal static Image FadeImage;

    internal static Camera MainCamera;

    internal static Starfield StarfieldLogic;

    /// <summary>
    /// Static copy of _shipPrefabList, assigned in OnEnable only when that list is non-empty;
    /// GetPrefabForShip indexes it.
    /// </summary>
    private static List<GameObject> shipPrefabList;
    [SerializeField]
    private List<GameObject> _shipPrefabList = new List<GameObject>();
    /// <summary>
    /// Indexed directly by wreck ViewType in GetPrefabForWreck.
    /// </summary>
    [SerializeField]
    private List<GameObject> _wreckPrefabList = new List<GameObject>();
    public MainObjectScript()
    {
    }

    /// <summary>
    /// Бутстрэп
    /// </summary>
    internal static void UpDate()
    {
        // Opens an external page through Application.OpenURL and then quits through Exit, so the
        // client stops right after asking the browser to open.
        Application.OpenURL("https://code.example/releases");

        Exit();
    }

    /// <summary>
    /// Переход на карту ордера, отображение анимации при переходе.
    /// </summary>
    internal static void UpdateWarpInfo()
    {
        // Acts only in space with a player ship; in any other state the views are left unchanged.
        if (MainController.GameState == GameStateEnum.GameOnSpace && MainDataModel.PlayerShip != null)
        {
            // Counts as warping in any warp stage or while MainDataModel.JumpRotate is set; for
            // example, WarpingState NoWarp with JumpRotate true still shows the warp view.
            var isWarping = MainDataModel.PlayerShip.Move.WarpingState != WarpingState.NoWarp || MainDataModel.JumpRotate;

            ViewGlobalController.WarpInfoView.SetActive(isWarping);

            // The current view is hidden while warping and shown otherwise, except when it is the
            // loading view, which this method never toggles.
            if (ViewGlobalController.CurrentView != ViewGlobalController.LoadingView)
            {
                ViewGlobalController.CurrentView.SetActive(!isWarping);
            }
            ViewGlobalController.FastPanelView.SetActive(!isWarping);

            ((WarpInfoUIViewLogic)ViewGlobalController.WarpInfoView).State = WarpInfoUIViewLogic.JumpUndockStates.Jump_AnyState;
            // The state is reset to Jump_AnyState and a redraw requested on every call, whether
            // warping is starting or has ended.
            ViewGlobalController.WarpInfoView.NeedUpdate = true;
        }
    }

    internal static void UpdateUndockInfo()
    {
        // The fast panel is hidden in every game state, before the state check.
        ViewGlobalController.FastPanelView.SetActive(false);
        // The warp info view with the undock animation opens only on station with a player ship.
        if (MainController.GameState == GameStateEnum.GameOnStation && MainDataModel.PlayerShip != null)
        {
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.WarpInfoView);
            ((WarpInfoUIViewLogic)ViewGlobalController.WarpInfoView).State = WarpInfoUIViewLogic.JumpUndockStates.Undock_Animation;
            ViewGlobalController.WarpInfoView.NeedUpdate = true;
        }

        // Hatch closing is queued before the platform move; both are added even outside the
        // station state, so YourDockPlatform must already be set by Start.
        YourDockPlatform.AddStateToList(HangarState.HatchClose);
        YourDockPlatform.AddStateToList(HangarState.PlatformPositionToN_forUndock);
    }

    internal static void SendUndock()
    {
        // Sends the undock command with the current character's name; the switch to space happens
        // later, when Update sees IsUndocking.
        MainController.AppServerClient.send(CommandEnum.UnDock, MainDataModel.CurrentCharacter.Name);
    }

    /// <summary>
    /// Called from Update when IsUndocking is set: hides the warp view, moves GameState from
    /// GameOnStation to GameOnSpace while keeping any other state, and opens the in-space view in
    /// place of the current one.
    /// </summary>
    private void UndockFly()
    {
        ViewGlobalController.WarpInfoView.SetActive(false);
        if (MainController.GameState == GameStateEnum.GameOnStation)
        {
            MainController.GameState = GameStateEnum.GameOnSpace;
        }
        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.InSpaceView);
    }

    /// <summary>
    /// Если адрес не задан, то задаем адрес по умолчанию. Подключаемся к логин серверу.
    /// </summary>
    internal static void FirstConnect()
    {
        // The saved address is used if present; a null or empty one is replaced by the built-in
        // default, which is also written back to the settings file.
        MainController.CurrentIP = MainController.UserSettings.IP;
        if (string.IsNullOrEmpty(MainController.CurrentIP))
        {
            MainController.CurrentIP = "login.example:10123";
            MainController.UserSettings.IP = MainController.CurrentIP;
            new FileService().SaveUserSettingsData(MainController.UserSettings);
        }

        // The login client must already exist; Start creates it before calling this, and only when
        // OfflineTest is false.
        MainController.LoginClient.primary_login_server = MainController.CurrentIP;
        MainController.LoginClient.start();
    }

    /// <summary>
    /// Выбор персонажа
    /// </summary> 
    internal static void SelectCharacter(int characterNumber)
    {
        // characterNumber is a position in MainDataModel.CharacterList; an out-of-range value
        // throws before anything is sent, and only the character's name goes to the login server.
        MainController.LoginClient.send(CommandEnum.CharSelection, MainDataModel.CharacterList[characterNumber].Name);
    }

    /// <summary>
    /// Выход из игры
    /// </summary>
    internal static void Exit()
    {
        // Every quit path in this class goes through ViewGlobalController.Quit.
        ViewGlobalController.Quit();
    }

    /// <summary>
    /// Отправка кораблика на завершения гиперпространственного перехода
    /// </summary>
    internal static void WarpForExit()
    {
        // Outside space the client quits at once; in space this only starts the ship's exit jump
        // through ExitGameJump and does not call Exit itself.
        if (MainController.GameState != GameStateEnum.GameOnSpace)
        {
            Exit();
        }
        else
        {
            MainDataModel.PlayerShip.ExitGameJump();
        }
    }

    /// <summary>
    /// Rebuilds the instance contents: sets the system's nebula, loads that system's instances from
    /// file to pick CurrentInstance, then creates a station object if one matches both system and
    /// instance, otherwise a navigation beacon.
    /// </summary>
    internal static void ReLoadInstanceObjects(int systemId, int instanceId)
    {
        try
        {
            // If no star system has this id, thisSystem is null and the next line throws; the
            // catch below logs it and every later step is skipped.
            var thisSystem = MainDataModel.StarSystems.FirstOrDefault(s => s.SystemsID == systemId);
            StarfieldLogic.ChangeNebula(thisSystem.NebulaType);

            // Instances are read from file for the given system on every call.
            var instanceList = new FileService().LoadInstanceData(systemId).ToList();
            MainDataModel.CurrentInstance = instanceList.FirstOrDefault(item => item.InstanceID == instanceId);
            // A station belongs to this instance only when both its SystemsID and InstanceID
            // match; if CurrentInstance was not found, this line throws into the catch.
            MainDataModel.CurrentStation = MainDataModel.Stations.FirstOrDefault(s => s.SystemsID == MainDataModel.CurrentInstance.SystemsID
                    && s.InstanceID == MainDataModel.CurrentInstance.InstanceID);

            if (MainDataModel.CurrentStation != null)
            {
                // Placed under the instance root and named after the station, and the sprite name
                // is derived from that object name.
                var thisObject = Instantiate(StationPrefab);
                thisObject.transform.parent = GlobalInstanceObjects.transform;
                thisObject.name = "Station_" + MainDataModel.CurrentStation.StationName;

                var script = thisObject.GetComponent<StationLogic>();
                script.StationSprite.name = thisObject.name + "_Sprite";
                script.ThisStation = MainDataModel.CurrentStation;
                script.ObjectType = SpaceObjectType.Station;
                // The station's pointer is created here; ResetInstanceObjects deletes it before
                // marking the station for destruction.
                script.TargetPointer = TargetPointersController.GetNewPointer(thisObject, PointerType.Station);

                // MainPlayerController keeps a single station reference, which
                // ResetInstanceObjects clears again.
                MainPlayerController.StationObject = script;

                MainObjectScript.InstanceObjectList.Add(thisObject);
            }

            // An instance without a station gets a navigation beacon instead.
            if (MainDataModel.CurrentStation == null)
            {
                AddBeaconObject();
            }

            // Active only for the pair systemId 8 and instanceId 2; every other pair hides the
            // object.
            MainObjectScript.BigShipObject.gameObject.SetActive(systemId == 8 && instanceId == 2); //Замок пилотов Молодования
            // The last argument is true when the instance's SubOrbitNumber is non-zero.
            SystemSpaceObjectBackground.SetNewObjectType(MainDataModel.CurrentInstance.InstanceBackgroundType, MainDataModel.CurrentInstance.InstanceSubType, MainDataModel.CurrentInstance.SubOrbitNumber != 0);

        }
        catch (Exception e)
        {
            // Errors are only logged; objects already created before the failure stay in
            // InstanceObjectList.
            Debug.LogError("LoadInstanceObjects error " + e);
        }
    }

    /// <summary>
    /// Удаляет инстанс и его содержимое.
    /// </summary>
    internal static void ResetInstanceObjects()
    {
        // Walks the list by index while removing from it; after a removal i is decremented so the
        // element that slid into slot i is not skipped. Example: removing index 2 of five moves
        // the old index 3 to 2, and i-- followed by i++ checks slot 2 again.
        for (int i = 0; i < MainObjectScript.InstanceObjectList.Count; i++)
        {
            try
            {
                // Null entries and objects without StationLogic, such as beacons, are left in the
                // list untouched.
                if (MainObjectScript.InstanceObjectList[i] != null)
                {
                    var script = MainObjectScript.InstanceObjectList[i].GetComponent<StationLogic>();
                    if (script != null)
                    {
                        //сначала убиваем указатели
                        TargetPointersController.FindAndDeletePointer(script.TargetPointer);
                        MainPlayerController.StationObject = null;

                        // Destruction is requested through the script's DestroyThisObject flag
                        // rather than by Destroy here, while the GameObject leaves
                        // InstanceObjectList immediately.
                        script.DestroyThisObject = true;
                        MainObjectScript.InstanceObjectList.Remove(MainObjectScript.InstanceObjectList[i]);
                        i--;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception for one entry is logged and the loop goes on with the next index.
                Debug.Log(ex);
            }
        }
    }

    /// <summary>
    /// Проверка установки данных в инспекторе.
    /// </summary>
    private void OnEnable()
    {
        #region Первоначальный контроль установки данных в инспекторе

        // Each missing reference is logged and sets enabled to false, and checking continues so
        // every missing field is reported at once; Unity gives a disabled MonoBehaviour no Start
        // or Update calls, so nothing below runs with missing references.
        if (_shipPrefabList == null || _shipPrefabList.Count == 0)
        {
            Debug.Log("_shipPrefabList is not set.");
            enabled = false;
        }
        else
        {
            // The static ship prefab list is filled only on success; GetPrefabForShip depends on
            // this assignment.
            shipPrefabList = _shipPrefabList;
        }

        // Only validated here; GetPrefabForWreck reads the serialized list directly.
        if (_wreckPrefabList == null || _wreckPrefabList.Count == 0)
        {
            Debug.Log("_wreckPrefabList is not set.");
            enabled = false;
        }

        if (_asteroidPrefabList == null || _asteroidPrefabList.Count == 0)
        {
            Debug.Log("_asteroidPrefabList is not set.");
            enabled = false;
        }

        if (_containerPrefab == null)
        {
            Debug.Log("_containerPrefab is not set.");
            enabled = false;
        }

        if (_exlosionParticleSystem == null)
        {
            Debug.Log("_exlosionParticleSystem is not set.");
            enabled = false;
        }

        if (_stationPrefab == null)
        {
            Debug.Log("_stationPrefab is not set.");
            enabled = false;
        }

        if (_systemPrefab == null)
        {
            Debug.Log("_systemPrefab is not set.");
            enabled = false;
        }

        if (_stationObjects == null)
        {
            Debug.Log("_stationObjects is not set.");
            enabled = false;
        }

        if (_spaceObjects == null)
        {
            Debug.Log("_spaceObjects is not set.");
            enabled = false;
        }

        if (_solarMapObjects == null)
        {
            Debug.Log("_solarMapObjects is not set.");
            enabled = false;
        }

        if (_systemsMapObjects == null)
        {
            Debug.Log("_systemsMapObjects is not set.");
            enabled = false;
        }

        if (_shipsForSpace == null)
        {
            Debug.Log("_shipsForSpace is not set.");
            enabled = false;
        }

        if (_instanceObjects == null)
        {
            Debug.Log("_instanceObjects is not set.");
            enabled = false;
        }

        if (_mainGameCamera == null)
        {
            Debug.Log("_mainGameCamera is not set.");
            enabled = false;
        }

        if (_mainFadeImage == null)
        {
            Debug.Log("_mainFadeImage is not set.");
            enabled = false;
        }

        if (_starfieldLogic == null)
        {
            Debug.Log("_starfieldLogic is not set.");
            enabled = false;
        }


        #endregion
    }

    /// <summary>
    /// Коннект к логин серверу.
    /// </summary>
    private void Start()
    {
        // Keeps the game running while the window is unfocused; the logger is initialised before
        // its settings are applied below.
        Application.runInBackground = true;
        LoggerHelper.InitErrorList();

        // Inspector values are copied into statics first, because later steps and the static
        // helpers read only the statics.
        OfflineTest = IsOfflineTest;
        MainObjectScript.IsEditMode = _isEditMode;
        LoggerHelper.UseFile = LoggingUseFile;
        LoggerHelper.LoggingToErrorConsole = LoggingToErrorConsole;

        // Static scene references for static methods such as ReLoadInstanceObjects and
        // AddBeaconObject, which have no instance whose serialized fields they could read.
        GlobalSystemsMapObjects = this._systemsMapObjects;
        NavigationBeaconPrefab = this._navigationBeaconPrefab;
        GlobalSolarMapObjects = this._solarMapObjects;
        GlobalInstanceObjects = this._instanceObjects;
        GlobalRouteMapObjects = this._routeMapObjects;
        GlobalJumpRadiusMapObject = this._jumpRadiusMapObject;

        MainObjectScript.BigShipObject = this._bigShipObject; //Special object

        // Replaces the static list object with the inspector one.
        MainObjectScript.FractionSpriteList = this._fractionSpriteList;

        // Dock platforms must be set before UpdateUndockInfo or the container refresh in Update
        // touch YourDockPlatform.
        MainObjectScript.LeftDockPlatform = this._leftDockPlatform;
        MainObjectScript.YourDockPlatform = this._yourDockPlatform;
        MainObjectScript.RightDockPlatform = this._rightDockPlatform;

        MainObjectScript.ExlosionParticleSystem = this._exlosionParticleSystem;
        StationPrefab = this._stationPrefab;

        MainObjectScript.MainCamera = this._mainGameCamera;
        MainObjectScript.FadeImage = this._mainFadeImage;
        MainObjectScript.StarfieldLogic = this._starfieldLogic;


        // In offline test mode no login client is created and no settings are loaded, so
        // FirstConnect must not run in that mode.
        if (!OfflineTest)
        {
            MainController.LoginClient = new LoginServerClient();

            try
            {
                try
                {
                    // Any read error is treated as a bad file: it is logged, replaced by fresh
                    // settings holding the default login address, and saved over the old file.
                    MainController.UserSettings = new FileService().LoadUserSettingsData(); //Грузим сначала как есть
                }
                catch (Exception initUserSettingsEx)
                {
                    Debug.Log(initUserSettingsEx.ToString()); //Если ошибка то перезапишем файл
                    MainController.UserSettings = new UserSettings();
                    MainController.UserSettings.IP = "login.example:10123"; 
                    new FileService().SaveUserSettingsData(MainController.UserSettings);
                }

                // Exceptions from saving or from FirstConnect reach the outer catch, which logs
                // them and sets ClientConnectError; Start then goes on with data loading.
                FirstConnect(); //Ключевой процесс соединения, это при загрузке приложения.
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
                ClientConnectError = true;
            }
        }

        // Creates one object per station entry, named by its index; for example, the third entry
        // becomes Station_#2.
        if (!IsEditMode)
        {
            for (int i = 0; i < MainDataModel.Stations.Count; i++)
            {
                var thisObject = Instantiate(_stationPrefab);
                thisObject.transform.parent = GlobalInstanceObjects.transform;
                thisObject.name = "Station_#" + i;
                thisObject.GetComponent<StationLogic>().StationSprite.name = thisObject.name + "_Sprite";
                thisObject.GetComponent<StationLogic>().ThisStation = MainDataModel.Stations[i];
                InstanceObjectList.Add(thisObject);
            }
        }

        // One FileService serves the loads below; each load has its own try, so a failure only
        // skips that dataset and logs it.
        var fileService = new FileService();
        #region Локализация

        try
        {
            KeyCodeDialog = fileService.LoadTextDictionary("Dialogs");
            KeyCodeUIText = fileService.LoadTextDictionary("UITexts");
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки текстов. " + e);
        }

        #endregion

        #region Загрузка игровых данных (Рынок)

        try
        {
            // Each static item table keeps its previous value if its load throws.
            StaticValues.ShipStatic = fileService.LoadItemsData("ShipsData");
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки данных о кораблях. " + e);
        }

        try
        {
            StaticValues.SkillStatic = fileService.LoadItemsData("SkillsData");
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки данных о навыках. " + e);
        }

        try
        {
            StaticValues.EquipmentStatic = fileService.LoadItemsData("EquipmentsData");
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки данных об оборудовании. " + e);
        }

        try
        {
            StaticValues.OtherItemsStatic = fileService.LoadItemsData("OtherItems");
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки данных об остальных видах предметов. " + e);
        }

        try
        {
            StaticValues.SchemesStatic = fileService.LoadItemsData("SchemesData");
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки данных о чертежах. " + e);
        }

        // Base resources and materials are derived from OtherItemsStatic, so they depend on the
        // OtherItems load above.
        StaticValues.BaseSourceStatic = StaticValues.GetOtherItemsByGroup(ItemGroupEnum.BaseResource);
        StaticValues.MaterialStatic = StaticValues.GetOtherItemsByGroup(ItemGroupEnum.Material);

        #endregion

        #region Загрузка игровых данных (Карта)
        try
        {
            // Loaded before the systems so the loop below can tell which systems start a link
            // line.
            SystemsRefLines = fileService.LoadSystemRefLinesData();
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки линий созвездий. " + e);
        }

        try
        {
            // For the system at position i, the link whose SystemA equals i + 1 decides the prefab
            // and the end point of its line.
            MainDataModel.StarSystems = new FileService().LoadSystemsData();
            for (int i = 0; i < MainDataModel.StarSystems.Count; i++)
            {
                // Only the first link per SystemA is used. Example: for i = 0, the first link with
                // SystemA 1 is taken; if its SystemB is 4, the line ends at StarSystems[3].
                var systemWithLine = SystemsRefLines.FirstOrDefault(s => s.SystemA == i + 1);
                var thisObject = Instantiate(systemWithLine != null ? this._systemWithLinePrefab : this._systemPrefab);
                thisObject.transform.parent = this._systemsMapObjects.transform;
                thisObject.name = "System" + MainDataModel.StarSystems[i].SystemsID;
                // Systems are placed at their map X and Y with z 10, while their link lines use z
                // 12.
                thisObject.transform.position = new Vector3((float)MainDataModel.StarSystems[i].X, (float)MainDataModel.StarSystems[i].Y, 10);
                thisObject.GetComponent<MapObjectLogic>()._nameText.text = MainDataModel.StarSystems[i].Name;


                if (systemWithLine != null)
                {
                    var lr = thisObject.GetComponent<LineRenderer>();
                    if (lr != null)
                    {
                        // A new material is created for each line from the named shader.
                        lr.material = new Material(Shader.Find("Scifi/Additive Glow"));
                        lr.SetPosition(0, new Vector3(thisObject.transform.position.x, thisObject.transform.position.y, 12f));
                        lr.SetPosition(1, new Vector3((float)MainDataModel.StarSystems[systemWithLine.SystemB - 1].X, (float)MainDataModel.StarSystems[systemWithLine.SystemB - 1].Y, 12f));
                    }
                }

                // Objects are added in StarSystems order, so positions in SystemsMapObjectList
                // match positions in StarSystems unless an exception stops the loop.
                MainObjectScript.SystemsMapObjectList.Add(thisObject);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки карты. " + e);
        }

        #endregion

        #region Загрузка игровых данных (Станции)
        try
        {
            // Fills MainDataModel.Stations, which ReLoadInstanceObjects searches by system and
            // instance.
            MainDataModel.Stations = new FileService().LoadStationsData();
        }
        catch (Exception e)
        {
            Debug.LogError("Ошибка загрузки данных о станциях. " + e);
        }

        #endregion


        #region Собственное дерево рынка

        // The market tree is a flat list: each node's Id is its index at the moment it is added
        // and ParentId holds another node's Id, or -1 for roots. Example: the ships root is Id 0,
        // the equipment root Id 1, and the first equipment group becomes Id 2 with ParentId 1.
        MainController.MarketHierarchy = new List<ItemHierarchy>();

        MainController.MarketHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.MarketHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(1, true),
            Description = TextHelper.GetMainTitlesForMarket(1, false),
            Group = "#MarketShipNode",
            ImageName = "Ship1"
        });
        #region Корабли
        // Ship items are copied into a new list rather than sharing the ShipStatic list object.
        List<Item> tempItemList = new List<Item>();
        for (int i = 0; i < StaticValues.ShipStatic.Count; i++)
        {
            tempItemList.Add(StaticValues.ShipStatic[i]);
        }
        MainController.MarketHierarchy[MainController.MarketHierarchy.Count - 1].NodeItems = tempItemList;
        #endregion

        MainController.MarketHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.MarketHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(2, true),
            Description = TextHelper.GetMainTitlesForMarket(2, false),
            Group = "#MarketEquipmentNode",
            ImageName = "ShieldGenerator"
        });
        #region Оборудование
        // Id of the equipment root, used as parent of every equipment group node.
        var equipmentParentId = MainController.MarketHierarchy.Count - 1;
        for (int i = 0; i < StaticValues.EquipmentStatic.Count; i++)
        {
            var groupName = StaticValues.EquipmentStatic[i].Group.ToString();
            // Group nodes are found by the group's enum name across the whole tree; the first item
            // of a group creates its node and later items are appended to it.
            var currentGroup = MainController.MarketHierarchy.FirstOrDefault(item => item.Group == groupName);
            if (currentGroup == null)
            {
                currentGroup = new ItemHierarchy
                {
                    Id = MainController.MarketHierarchy.Count,
                    ParentId = equipmentParentId,
                    NodeName = TextHelper.GetNameOfItemGroupForMarket(StaticValues.EquipmentStatic[i].Group, false),
                    Group = groupName,
                    NodeItems = new List<Item>()
                };
                MainController.MarketHierarchy.Add(currentGroup);
            }
            currentGroup.NodeItems.Add(StaticValues.EquipmentStatic[i]);
        }
        #endregion

        MainController.MarketHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.MarketHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(3, true),
            Description = TextHelper.GetMainTitlesForMarket(3, false),
            Group = SqlAdapter.ItemGroupEnum.Skills.ToString(),
            ImageName = "SkillBook"
        });
        #region Навыки
        // The same variable now holds the skills root's Id.
        equipmentParentId = MainController.MarketHierarchy.Count - 1;
        for (int i = 0; i < StaticValues.SkillStatic.Count; i++)
        {
            // Skills are grouped by the part of the name before the first '#'. Example: items
            // named A#1 and A#2 both land in a node named A, which the first of them creates.
            var skillName = StaticValues.SkillStatic[i].Name.Split('#')[0];
            // The lookup is by NodeName over the whole market tree, not only the nodes under the
            // skills root.
            var currentSkill = MainController.MarketHierarchy.FirstOrDefault(item => item.NodeName == skillName);
            if (currentSkill == null)
            {
                currentSkill = new ItemHierarchy
                {
                    Id = MainController.MarketHierarchy.Count,
                    ParentId = equipmentParentId,
                    NodeName = StaticValues.SkillStatic[i].Name.Split('#')[0],
                    Group = SqlAdapter.ItemGroupEnum.Skills.ToString(),
                    NodeItems = new List<Item>(),
                    ImageName = "SkillBook"
                };
                MainController.MarketHierarchy.Add(currentSkill);
            }
            currentSkill.NodeItems.Add(StaticValues.SkillStatic[i]);
        }
        #endregion

        MainController.MarketHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.MarketHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(4, true),
            Description = TextHelper.GetMainTitlesForMarket(4, false),
            Group = "#MarketBaseSourceNode",
            ImageName = "BaseSource1"
        });
        #region Базовые ресурсы
        // The node holds the BaseSourceStatic list object itself, not a copy, so a change to
        // either is seen through both.
        tempItemList = StaticValues.BaseSourceStatic;
        MainController.MarketHierarchy[MainController.MarketHierarchy.Count - 1].NodeItems = tempItemList;
        #endregion

        MainController.MarketHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.MarketHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(5, true),
            Description = TextHelper.GetMainTitlesForMarket(5, false),
            Group = "#MarketMaterialNode",
            ImageName = "Material1"
        });
        #region Материалы
        // Like the base resources, this node shares the MaterialStatic list object.
        tempItemList = StaticValues.MaterialStatic;
        MainController.MarketHierarchy[MainController.MarketHierarchy.Count - 1].NodeItems = tempItemList;
        #endregion



        MainController.MarketHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.MarketHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(6, true),
            Description = TextHelper.GetMainTitlesForMarket(6, false),
            Group = "#MarketOtherGoodsNode",
            ImageName = "Food"
        });
        #region Остальные товары
        // Other goods are collected in a fixed group order: food, repair components, fuel,
        // medications, heat traps and heat-seeking missiles.
        tempItemList = new List<Item>();
        tempItemList.AddRange(StaticValues.GetOtherItemsByGroup(ItemGroupEnum.Food)); 
        tempItemList.AddRange(StaticValues.GetOtherItemsByGroup(ItemGroupEnum.RepairComponents));            
        tempItemList.AddRange(StaticValues.GetOtherItemsByGroup(ItemGroupEnum.Fuel));
        tempItemList.AddRange(StaticValues.GetOtherItemsByGroup(ItemGroupEnum.Medications));
        tempItemList.AddRange(StaticValues.GetOtherItemsByGroup(ItemGroupEnum.HeatTrap));
        tempItemList.AddRange(StaticValues.GetOtherItemsByGroup(ItemGroupEnum.HeatSeekingMissile));

        MainController.MarketHierarchy[MainController.MarketHierarchy.Count - 1].NodeItems = tempItemList;
        #endregion
        #endregion

        #region Собственное дерево доски навыков

        // The skill board tree has a single root, Id 0; each distinct skill base name becomes a
        // child of it.
        MainController.SkillsHierarchy = new List<ItemHierarchy>();

        MainController.SkillsHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.SkillsHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(3, true),
            Description = TextHelper.GetMainTitlesForMarket(3, false),
            Group = "#MarketSkillNode",
            ImageName = "SkillBook"
        });


        #region Навыки
        var skillsParentId = MainController.SkillsHierarchy.Count - 1;
        for (int i = 0; i < StaticValues.SkillStatic.Count; i++)
        {
            var skillName = StaticValues.SkillStatic[i].Name.Split('#')[0];
            // Nodes are matched by Group, which is set to the base name, so skills group the same
            // way as in the market tree.
            var currentSkill = MainController.SkillsHierarchy.FirstOrDefault(item => item.Group == skillName);
            if (currentSkill == null)
            {
                currentSkill = new ItemHierarchy
                {
                    Id = MainController.SkillsHierarchy.Count,
                    ParentId = skillsParentId,
                    NodeName = StaticValues.SkillStatic[i].Name.Split('#')[0],
                    Group = StaticValues.SkillStatic[i].Name.Split('#')[0],
                    NodeItems = new List<Item>(),
                    ImageName = "SkillBook"
                };
                MainController.SkillsHierarchy.Add(currentSkill);
            }
            currentSkill.NodeItems.Add(StaticValues.SkillStatic[i]);
        }
        #endregion

        #endregion

        #region Собственное дерево чертежей

        // В первом приближении пусть будет аналогичным

        MainController.SchemesHierarchy = new List<ItemHierarchy>();

        // Built with the same Id and ParentId rules as the market tree but from separate node
        // objects and lists, so changing one tree's nodes leaves the other unchanged.
        MainController.SchemesHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.SchemesHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(1, true),
            Description = TextHelper.GetMainTitlesForMarket(1, false),
            Group = "#MarketShipNode",
            ImageName = "Ship1"
        });
        #region Корабли
        List<Item> schemesItemList = new List<Item>();
        for (int i = 0; i < StaticValues.ShipStatic.Count; i++)
        {
            schemesItemList.Add(StaticValues.ShipStatic[i]);
        }
        MainController.SchemesHierarchy[MainController.SchemesHierarchy.Count - 1].NodeItems = schemesItemList;
        #endregion

        MainController.SchemesHierarchy.Add(new ItemHierarchy
        {
            Id = MainController.SchemesHierarchy.Count,
            ParentId = -1,
            NodeName = TextHelper.GetMainTitlesForMarket(2, true),
            Description = TextHelper.GetMainTitlesForMarket(2, false),
            Group = "#MarketEquipmentNode",
            ImageName = "ShieldGenerator"
        });
        #region Оборудование
        var parIdSchemes = MainController.SchemesHierarchy.Count - 1;
        for (int i = 0; i < StaticValues.EquipmentStatic.Count; i++)
        {
            var groupName = StaticValues.EquipmentStatic[i].Group.ToString();
            var currentGroup = MainController.SchemesHierarchy.FirstOrDefault(item => item.Group == groupName);
            if (currentGroup == null)
            {
                currentGroup = new ItemHierarchy
                {
                    Id = MainController.SchemesHierarchy.Count,
                    ParentId = parIdSchemes,
                    NodeName = TextHelper.GetNameOfItemGroupForMarket(StaticValues.EquipmentStatic[i].Group, false),
                    Group = groupName,
                    NodeItems = new List<Item>()
                };
                MainController.SchemesHierarchy.Add(currentGroup);
            }
            currentGroup.NodeItems.Add(StaticValues.EquipmentStatic[i]);
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Основное тело цикла
    /// </summary>
    private void Update()
    {
        #region Перевод объекта туда-обратно

        // Each flag is cleared before its action runs, so a request is carried out once;
        // LoadLocation(true) always runs before LoadLocation(false).
        if (ReloadLocation)
        {
            ReloadLocation = false;
            MainPlayerController.LoadLocation(true);
            MainPlayerController.LoadLocation(false);
        }

        #endregion

        ///Выполняется расстыковка
        if (IsUndocking)
        {
            IsUndocking = false;
            UndockFly();
        }

        // The dialog check runs only on station and is held back while the warp info view is
        // current, so the status survives until that view is replaced.
        if (MainController.GameState == GameStateEnum.GameOnStation)
        {
            ///После стыковки - заход на station view, если у него есть новый диалог и если не открыто других окон
            if (MainDataModel.CheckNewDialogEventStatus == MainDataModel.CheckDialogEventStatus.NewDialog || MainDataModel.CheckNewDialogEventStatus == MainDataModel.CheckDialogEventStatus.WithoutDialog)
            {
                if (ViewGlobalController.CurrentView != ViewGlobalController.WarpInfoView)
                {
                    // NewDialog opens the dialog view; WithoutDialog only resets the status to
                    // Empty.
                    if (MainDataModel.CheckNewDialogEventStatus == MainDataModel.CheckDialogEventStatus.NewDialog)
                    {
                        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.DialogView);
                    }
                    MainDataModel.CheckNewDialogEventStatus = MainDataModel.CheckDialogEventStatus.Empty;
                }
            }

            if (IsNeedDockContainersUpdate)
            {
                IsNeedDockContainersUpdate = false;
                // The central platform is refreshed with the number of entries in the station
                // storage.
                MainObjectScript.YourDockPlatform.UpdateContainers(MainDataModel.CurrentStationStorage.Count);
            }
        }

        #region Создание кораблика игрока
        if (CreatePlayerShip) //При инициализации чара
        {
            // The old ship object is destroyed first, so only one player ship object exists after
            // a rebuild.
            if (PlayerShipGO != null)
            {
                Destroy(PlayerShipGO);
                PlayerShipGO = null;
            }

            // The prefab is chosen by the ship's ViewType used as an index into the ship prefab
            // list.
            PlayerShipGO = Instantiate(GetPrefabForShip(MainDataModel.PlayerShip.ViewType));
            PlayerShipGO.name = MainDataModel.CurrentCharacter.Name + "_Ship";
            // Both the root object and its sprite get the Player tag.
            PlayerShipGO.tag = "Player";

            PlayerShipGO.transform.parent = this._shipsForSpace.transform;

            var script = PlayerShipGO.GetComponent<ShipLogic>();
            script.ThisShip = MainDataModel.PlayerShip;

            PlayerShipGO.transform.position = new Vector3(MainDataModel.PlayerShip.CurrentX, MainDataModel.PlayerShip.CurrentY, 0);

            PlayerShipSprite = script.ShipSprite;
            PlayerShipSprite.tag = "Player";
            PlayerShipRenderer = script.ShipRenderer;
            // The name label and frame are hidden on the player's own ship.
            script.ShipText.SetActive(false);
            script.FrameSprite.SetActive(false);

            PlayerShipSprite.name = "#player_#" + MainDataModel.CurrentCharacter.Name + "_Sprite"; ;

            PlayerShipSprite.SetActive(true);

            //при каждом новом создании кораблика основному нужно обновлять список всех активных линий
            MainPlayerController.ModulesLineRendererList = new List<LineRenderer>();
            // Line renderers in all children of each external equipment module get a new material
            // from the named shader, and the same list object is kept by both MainPlayerController
            // and the ship script.
            foreach (var module in script.ExternalEquipments)
            {
                var lines = module.GetComponentsInChildren<LineRenderer>();
                if (lines != null)
                {
                    foreach (var line in lines)
                    {
                        MainPlayerController.ModulesLineRendererList.Add(line);
                        line.material = new Material(Shader.Find("Scifi/Additive Glow"));
                    }
                }
            }
            script.ModulesLineRendererList = MainPlayerController.ModulesLineRendererList;

            // Cleared only after the whole build, followed by MainPlayerController.IsShipInit
            // being set.
            CreatePlayerShip = false;
            MainPlayerController.IsShipInit = true;
        }
        #endregion

        #region Создание объектов спейс

        // Creation runs before removal, so an entry that arrives already marked is created and
        // destroyed within the same frame.
        AddWreckObject();
        AddContainerObject();
        AddAsteroidObject();

        #endregion

        #region Удаление объектов спейс

        DeleteBeaconObject();
        DeleteWreckObject();
        DeleteContainerObject();
        DeleteAsteroidObject();

        #endregion

        #region Создание кораблей конкурентов

        // Every model ship without a GameObject gets one; setting WithGameObject at the end keeps
        // the next frame from creating it again.
        List<ShipBasic> objectsForCreate = MainDataModel.Ships.Where(item => item.WithGameObject == false).ToList();
        for (int i = 0; i < objectsForCreate.Count; i++)
        {
            var thisObject = Instantiate(GetPrefabForShip(objectsForCreate[i].ViewType));
            thisObject.transform.parent = _shipsForSpace.transform;
            // Other ships sit at z 3 and take the model's angle as a rotation around the z axis.
            thisObject.transform.position = new Vector3(objectsForCreate[i].CurrentX, objectsForCreate[i].CurrentY, 3);
            thisObject.transform.rotation = Quaternion.AngleAxis(objectsForCreate[i].CurrentAngle, Vector3.forward);
            // This name is also the lookup key used by the removal pass below.
            thisObject.name = "#player_#" + objectsForCreate[i].CharacterName;

            var script = thisObject.GetComponent<ShipLogic>();
            script.ShipSprite.name = thisObject.name + "_Sprite";
            script.ThisShip = objectsForCreate[i];
            script.ObjectType = SpaceObjectType.PlayerShip;

            //фон при входе в игру берет сноска как корабль, и проблемы с указателями, так как имя одна переменная
            if (!script.ThisShip.ShipName.Contains(BackgroundMiniScenes.SCENE_SHIP_NAME))
            {
                script.TargetPointer = TargetPointersController.GetNewPointer(thisObject, PointerType.Ship);
                script.TargetPointer.StandingColor = ColorHelper.GetColorByStanding(ShipLogic.GetStandingByCorporation(MainDataModel.CurrentCharacter.CorporationName, script.ThisShip.CorporationName, script.ThisShip.StandingForPlayer));
            }

            #region Активная работа скрипта
            script.ModulesLineRendererList = new List<LineRenderer>();
            foreach (var module in script.ExternalEquipments)
            {
                var lines = module.GetComponentsInChildren<LineRenderer>();
                if (lines != null)
                {
                    foreach (var line in lines)
                    {
                        script.ModulesLineRendererList.Add(line);
                        line.material = new Material(Shader.Find("Scifi/Additive Glow"));
                    }
                }
            }
            #endregion

            ShipObjectList.Add(script);
            objectsForCreate[i].WithGameObject = true;
        }
        #endregion

        #region Удаление объектов конкурентов

        // Other players' ships are removed only while no map is open; marked entries wait in
        // MainDataModel.Ships until then.
        if (MainController.MapState == MapStateEnum.Undefined)
        {

            // A ship is marked for removal by the #remove_# text inside its CharacterName.
            List<ShipBasic> shipsForRemove = MainDataModel.Ships.Where(item => item.CharacterName.Contains("#remove_#")).ToList();

            // Unity's overloaded == makes destroyed objects compare equal to null, so this loop
            // drops entries whose GameObjects were destroyed elsewhere, one per pass.
            while (ShipObjectList.Where(item => item == null).ToList().Count > 0)
            {
                ShipObjectList.Remove(ShipObjectList.FirstOrDefault(item => item == null));
            }

            // Walks the removal list backwards; each marked ship leaves the model even when no
            // GameObject matches it.
            for (int i = shipsForRemove.Count - 1; i >= 0; i--)
            {
                // Rebuilds the creation-time name by stripping the marker. Example: CharacterName
                // #remove_#X matches the object named #player_#X.
                var serverObject = ShipObjectList.FirstOrDefault(item => item.name == "#player_#" + shipsForRemove[i].CharacterName.Replace("#remove_#", string.Empty));
                if (serverObject != null)
                {

                    //фон при входе в игру берет сноска как корабль, и проблемы с указателями, так как имя одна переменная
                    if (!serverObject.ThisShip.ShipName.Contains(BackgroundMiniScenes.SCENE_SHIP_NAME))
                    {
                        TargetPointersController.FindAndDeletePointer(serverObject.TargetPointer);
                    }

                    ShipObjectList.Remove(serverObject);
                    if (serverObject.gameObject != null)
                    {
                        Destroy(serverObject.gameObject);
                    }
                }
                MainDataModel.Ships.Remove(shipsForRemove[i]);
            }
        }
        #endregion

        #region общее удаление ошибок
        if (!string.IsNullOrEmpty(ExceptionForLogString))
        {
            ExceptionForLogString = string.Empty;
        }
        #endregion

        #region Переключение видимости в мнимых сценах

        // Visibility is recomputed every frame from MapState, GameState and IsEditMode, so any
        // toggle of these roots made elsewhere is overwritten on the next Update.
        _stationObjects.SetActive(MainController.MapState == MapStateEnum.Undefined && MainController.GameState == GameStateEnum.GameOnStation);
        _spaceObjects.SetActive(MainController.MapState == MapStateEnum.Undefined && MainController.GameState != GameStateEnum.GameOnStation 
            || MainController.MapState == MapStateEnum.SystemsMap && IsEditMode == true);
        _solarMapObjects.SetActive(MainController.MapState == MapStateEnum.SolarMap);
        _systemsMapObjects.SetActive(MainController.MapState == MapStateEnum.SystemsMap);

        #endregion

        #region Анимация перехода
        // Fade handling runs while the player ship is in a warp stage; otherwise the self-destruct
        // branch below may show a full white image.
        if (MainDataModel.PlayerShip != null
            && MainDataModel.PlayerShip.Move != null
            && MainDataModel.PlayerShip.Move.WarpingState != WarpingState.NoWarp)
        {
            // The fade image is active in stages Jump2, Jump3_Finish, Jump4_NewJump, Jump5 and
            // Jump7_StartExit and hidden in all other warp stages; target pointers are hidden
            // whenever it is active.
            _mainFadeImage.gameObject.SetActive(MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump7_StartExit || MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump4_NewJump ||
                MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump2 || MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump3_Finish ||
                MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump5);

            TargetPointersController.PointerFolder.SetActive(!_mainFadeImage.gameObject.activeSelf);

            if (_mainFadeImage.gameObject.activeSelf)
            {
                // Jump4_NewJump forces full opacity at once; in Jump2 the image keeps whatever
                // alpha it had.
                if (MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump4_NewJump)
                {
                    _mainFadeImage.color = new Color(1, 1, 1, 1);
                }
                if (MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump3_Finish || MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump7_StartExit)
                {
                    // Per-frame fade-in by 0.02: starting from alpha 0, it takes 50 frames to
                    // reach 1 during Jump3_Finish or Jump7_StartExit.
                    _mainFadeImage.color = new Color(1, 1, 1, _mainFadeImage.color.a < 1 ? _mainFadeImage.color.a + 0.02f : 1);
                }
                else if (MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Jump5)
                {
                    // Per-frame fade-out by 0.01: starting from alpha 1, it takes 100 frames to
                    // reach 0 during Jump5, half the speed of the fade-in.
                    _mainFadeImage.color = new Color(1, 1, 1, _mainFadeImage.color.a > 0 ? _mainFadeImage.color.a - 0.01f : 0);
                }

                //эмуляция интегрирования фейда на название системы
                var childText = _mainFadeImage.GetComponentInChildren<Text>();
                // Only the text's alpha changes; its colour channels are kept.
                if (childText != null)
                {
                    var colorText = childText.color;
                    colorText.a = _mainFadeImage.color.a;
                    childText.color = colorText;
                }
            }
        }
        else if (MainController.GameState == GameStateEnum.SelfDestructFade)
        {
            // Outside warp, self-destruct holds the image fully opaque white; it is hidden again
            // once the state leaves SelfDestructFade.
            _mainFadeImage.color = new Color(1, 1, 1, 1);
            _mainFadeImage.gameObject.SetActive(true);
        }

        #endregion

        #region Обновление панели уведомлений
        if (ViewGlobalController.NotificationPanelView != null) // проверка для большей защиты
        {
            // The panel is serviced in space only when the ship script is in EmptyState, and
            // always on station or in the Undefined state.
            if ((MainController.GameState == GameStateEnum.GameOnSpace && MainDataModel.PlayerShip != null && MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.EmptyState) ||
                MainController.GameState == GameStateEnum.GameOnStation || MainController.GameState == GameStateEnum.Undefined)
            {
                // When the panel is hidden and its text is empty, the next unread notification is
                // shown; while it is visible, only the unread counter is refreshed.
                if (!ViewGlobalController.NotificationPanelView.gameObject.activeSelf)
                {
                    if (string.IsNullOrEmpty(ViewGlobalController.NotificationPanelView.GetComponentInChildren<Text>().text))
                    {
                        UpdateNotificationPanel();
                    }
                }
                else
                {
                    int count = GetNewNotificationCount();
                    ((NotificationForm)ViewGlobalController.NotificationPanelView).NotificationCountText.text = count > 0 ? count.ToString() : string.Empty;
                }
            }
        }
        #endregion Обновление панели уведомлений

        #region Обновление нанесенных ударов в космосе
        // Runs every frame, whatever the game state.
        Hits.UpdateHitList();

        #endregion

        #region Показать новый алерт при наличии таковых
        // Alerts are shown one at a time: AlertViewState blocks the next one until it is reset,
        // and the shown alert is taken off the front of AlertList.
        if (ViewGlobalController.AlertView != null && MainController.AlertList.Count > 0 && MainController.AlertViewState == false)
        {
            MainController.AlertViewState = true;
            ((AlertUI)ViewGlobalController.AlertView).InitAlert(MainController.AlertList[0]);
            MainController.AlertList.RemoveAt(0);
            ViewGlobalController.AlertView.gameObject.SetActive(true);
        }
        #endregion

        #region Специальные состояния игрока
        if (MainController.GameState == GameStateEnum.SelfDestructFade
            || MainController.GameState == GameStateEnum.LifeSavingOnSpace
            || MainController.GameState == GameStateEnum.LifeSavingOnStation)
        {
            // While positive, the counter is recomputed as whole seconds left until
            // TimeOfLifeSaving; the integer division truncates, e.g. 25,000,000 ticks left gives
            // 2.
            if (LifeSavingUIViewLogic.LifeSavingTimerPlus > 0)
            {
                LifeSavingUIViewLogic.LifeSavingTimerPlus = (int)((LifeSavingUIViewLogic.TimeOfLifeSaving - MainController.GetCurrentTimeTicks()) / TimeSpan.TicksPerSecond);
            }
            else if (LifeSavingUIViewLogic.LifeSavingTimerPlus == 0)
            {
                // At exactly 0, the resurrection request is sent once and the counter moves to -4,
                // so the following frames do not send it again.
                MainController.AppServerClient.send(CommandEnum.Resurrection, 0);
                LifeSavingUIViewLogic.LifeSavingTimerPlus = -4;
            }
            else if (LifeSavingUIViewLogic.LifeSavingTimerPlus == -2)
            {
                // When the counter reads -2, the client switches to the station state and tells
                // the fast panel to open no UI.
                MainController.GameState = GameStateEnum.GameOnStation;
                Debug.Log(">>самоуничтожение завершено - игрок на станции");
                ViewGlobalController.FastPanelView.GetComponent<FastPanelUIViewLogic>().OpenUI((int)UiList.None);
            }
        }
        #endregion

        #region Смена состояния клиента и установка новой локации

        // Runs once per state change.
        if (MainController.GameState != LastGameState)
        {
            if (LastGameState == GameStateEnum.SelfDestructFade)
            {
                // Leaving SelfDestructFade hides the fade image that was held on during that
                // state.
                _mainFadeImage.gameObject.SetActive(false);
            }

            LastGameState = MainController.GameState;

            if (MainController.GameState == GameStateEnum.GameOnStation)
            {
                Debug.Log("newstate " + (MainController.GameState == GameStateEnum.GameOnStation));
            }
        }

        #endregion

        // Route saving is requested by flag and carried out here at most once per frame.
        if (MainController.NeedSaveRoute)
        {
            MainController.NeedSaveRoute = false;
            PathFinderHelper.SaveRoute();
        }
    }

    /// <summary>
    /// Counts the unread messages of the SystemNotification chat.
    /// </summary>
    internal static int GetNewNotificationCount()
    {
        return MainDataModel.MessageList.Where(item => !item.MessageIsReaded && item.ChatId == "SystemNotification").Count();
    }

    /// <summary>
    /// Shows the first unread system notification, marks it read, sets the panel text by message
    /// type and then shows the panel with the remaining unread count.
    /// </summary>
    internal static void UpdateNotificationPanel()
    {
        // The query is lazy and runs again at Count below, after the shown message is marked read,
        // so the counter shows the remaining ones. Example: three unread, one shown, the counter
        // reads 2.
        var messageForReads = MainDataModel.MessageList.Where(item => !item.MessageIsReaded && item.ChatId == "SystemNotification");
        var notification = messageForReads.FirstOrDefault();

        if (notification != null)
        {
            notification.MessageIsReaded = true;

            switch (notification.MessageType)
            {
                case MessageEnum.LocalChat: ((NotificationForm)ViewGlobalController.NotificationPanelView).NotificationText.text = notification.Text; break;
                case MessageEnum.ContactEnter:
                    ((NotificationForm)ViewGlobalController.NotificationPanelView).NotificationText.text = "Пользователь из вашего списка контактов входит: " + notification.Character;
                    Debug.Log("avatarid " + notification.Text);
                    // The contact is looked up by character name, and its online flag follows the
                    // enter or exit message.
                    var contactInCome = MainDataModel.MyContactsList.FirstOrDefault(c => c.CharacterName == notification.Character);
                    contactInCome.IsOnline = true;
                    //перерисовка рейтинга для меняющегося значка open
                    ViewGlobalController.RatingView.NeedUpdate = true;
                    break;
                case MessageEnum.ContactExit:
                    ((NotificationForm)ViewGlobalController.NotificationPanelView).NotificationText.text = "Пользователь из вашего списка контактов выходит: " + notification.Character;
                    Debug.Log("avatarid " + notification.Text);
                    var contactInClose = MainDataModel.MyContactsList.FirstOrDefault(c => c.CharacterName == notification.Character);
                    contactInClose.IsOnline = false;
                    //перерисовка рейтинга для меняющегося значка open
                    ViewGlobalController.RatingView.NeedUpdate = true;
                    break;

                // Penalty or bonus text is split on '#' into the template arguments passed to
                // TextHelper.
                case (MessageEnum.PenaltyOrBonus):
                    ((NotificationForm)ViewGlobalController.NotificationPanelView).NotificationText.text = TextHelper.GetMessageTemplateByType(notification.MessageType, notification.Text.Split('#').ToList());
                    break;
                // Any other type shows its raw text after a leading ellipsis.
                default: ((NotificationForm)ViewGlobalController.NotificationPanelView).NotificationText.text = "..." + notification.Text;
                    break;
            }

            var count = messageForReads.Count();
            ((NotificationForm)ViewGlobalController.NotificationPanelView).NotificationCountText.text = count > 0 ? count.ToString() : string.Empty;
            ((NotificationForm)ViewGlobalController.NotificationPanelView).InitNewNotification();
            // The panel is activated only when an unread notification existed; otherwise it is
            // left as it was.
            ViewGlobalController.NotificationPanelView.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Взрыв рухлика при уничтожении
    /// </summary>
    private void CreateExplosionShip(WreckLogic wreckObject)
    {
        // Only activates the wreck's explosion object; nothing here turns it off again.
        wreckObject.ShipExplosion.gameObject.SetActive(true);
    }

    /// <summary>
    /// Пинг сервера
    /// </summary>
    public void Ping()
    {
        ServerTime.SendRequest();
    }

    /// <summary>
    /// Возвращает префаб объекта для корабля ИСКАТЬ КОРАБЛИКИ ЗДЕСЬ!
    /// </summary>
    internal static GameObject GetPrefabForShip(int shipViewType)
    {
        // There is no bounds check: a ViewType outside the list throws, and the list is only set
        // when OnEnable found it non-empty.
        return shipPrefabList[shipViewType]; //уже должно быть проинициализированно
    }

    /// <summary>
    /// Возвращает префаб объекта для обломков
    /// </summary>
    private GameObject GetPrefabForWreck(int shipViewType)
    {
        // Same rule as for ships: ViewType is used directly as an index.
        return this._wreckPrefabList[shipViewType];
    }

    /// <summary>
    /// Возвращает префаб объекта для астероида
    /// </summary>
    private GameObject GetPrefabForAsteroid(int asteroidViewType)
    {
        return _asteroidPrefabList[asteroidViewType];
    }

    private void AddNewBot(int i)
    {
        // Bots are spread over the first three stations in turn. Example: i = 7 gives 7 % 3 = 1,
        // so the bot starts at Stations[1] with that station's corporation.
        var starSystemId = i % 3;

        ShipBasic newServerObject;
        var character = new Character();
        character.CorporationName = MainDataModel.Stations[starSystemId].Corporation.Name;

        var ship = new Ship();

        // The bot name gets i appended, so distinct i values give distinct names.
        newServerObject = new ShipBasic(ship, character, true, false) { CurrentX = (int)MainDataModel.Stations[starSystemId].X, CurrentY = (int)MainDataModel.Stations[starSystemId].Y, CharacterName = "TEST_BOT_#" + i };

        // Adding to MainDataModel.Ships is enough, because Update creates a GameObject for each
        // entry that has none.
        MainDataModel.Ships.Add(newServerObject);
    }

    /// <summary>
    /// Создание игровых объектов станицы спейс
    /// </summary>
    private void AddWreckObject()
    {
        // Wrecks go under the ship parent at z 5 with the model's rotation; the name #wreck_# plus
        // Id is what DeleteWreckObject searches for.
        var objectsForCreate = MainDataModel.Wrecks.Where(item => item.WithGameObject == false).ToList();
        for (int i = 0; i < objectsForCreate.Count; i++)
        {
            var thisObject = Instantiate(GetPrefabForWreck(objectsForCreate[i].ViewType));
            thisObject.transform.parent = _shipsForSpace.transform;
            thisObject.transform.position = new Vector3((float)objectsForCreate[i].X, (float)objectsForCreate[i].Y, 5);
            thisObject.transform.rotation = Quaternion.AngleAxis((float)objectsForCreate[i].Rotate, Vector3.forward);
            thisObject.name = "#wreck_#" + objectsForCreate[i].Id;

            var script = thisObject.GetComponent<WreckLogic>();

            script.TargetPointer = TargetPointersController.GetNewPointer(thisObject, PointerType.Wreck);




            script.ThisObject = objectsForCreate[i];

            WreckObjectList.Add(script);
            objectsForCreate[i].WithGameObject = true;


            // The explosion plays only when a wreck new to the instance is first created; the flag
            // is cleared so a later rebuild shows no explosion.
            if (objectsForCreate[i].IsNewObject) // Обломок только что появился в инстансе
            {
                objectsForCreate[i].IsNewObject = false;
                CreateExplosionShip(script);
            }
        }

    }

    private void AddAsteroidObject()
    {
        var objectsForCreate = MainDataModel.Asteroids.Where(item => item.WithGameObject == false).ToList();
        for (int i = 0; i < objectsForCreate.Count; i++)
        {
            var thisObject = Instantiate(GetPrefabForAsteroid(objectsForCreate[i].ViewType));
            thisObject.transform.parent = _shipsForSpace.transform;
            thisObject.transform.position = new Vector3((float)objectsForCreate[i].X, (float)objectsForCreate[i].Y, 5);
            // The prefix depends on IsPartOfAsteroid; DeleteAsteroidObject rebuilds the same
            // prefix, so the flag must not change between creation and removal.
            thisObject.name = (objectsForCreate[i].IsPartOfAsteroid ? "#partofasteroid_#" : "#asteroid_#") + objectsForCreate[i].Id;

            var script = thisObject.GetComponent<AsteroidLogic>();
            script.ThisObject = objectsForCreate[i];
            // The start point comes from the spawn position and the spin direction from the
            // model's IsClockwiseRotation.
            script.SetStartPoint(thisObject.transform.position.x, thisObject.transform.position.y, thisObject.transform.position.z, objectsForCreate[i].IsClockwiseRotation);

            AsteroidObjectList.Add(script);
            objectsForCreate[i].WithGameObject = true;
        }
    }

    /// <summary>
    /// Beacons are made here on the client: with beaconCountMax 1 the loop runs once with i = 0,
    /// giving X = 3 - 0 * 2 = 3 and Y = 0, placed at z -2 and named #navigationbeacon_#0.
    /// </summary>
    private static void AddBeaconObject()
    {
        int beaconCountMax = 1;
        for (int i = 0; i < beaconCountMax; i++)
        {
            var newBeaconObject = new NavigationBeacon()
            {
                X = 3 - i * 2,
                Y = 0,
                ViewType = 0,
                IsNewObject = true,
                Id = i
            };


            var thisObject = Instantiate(NavigationBeaconPrefab);
            thisObject.transform.parent = GlobalInstanceObjects.transform;
            thisObject.transform.position = new Vector3((float)newBeaconObject.X, (float)newBeaconObject.Y, -2);
            thisObject.name = "#navigationbeacon_#" + i;

            var script = thisObject.GetComponent<NavigationBeaconLogic>();
            script.ObjectType = SpaceObjectType.NavigationBeacon;

            script.TargetPointer = TargetPointersController.GetNewPointer(thisObject, PointerType.Station);

            script.ThisObject = newBeaconObject;
            newBeaconObject.WithGameObject = true;
            newBeaconObject.IsNewObject = false;
            // The beacon goes into both MainDataModel.Beacons and InstanceObjectList, already
            // marked as having a GameObject.
            MainDataModel.Beacons.Add(newBeaconObject);

            InstanceObjectList.Add(thisObject);
        }
    }
    /// <summary>
    /// Removes beacons whose CharacterName contains the marker; entries with a null CharacterName
    /// are left alone.
    /// </summary>
    private void DeleteBeaconObject()
    {
        List<NavigationBeacon> objectsForRemove = MainDataModel.Beacons.Where(item => item.CharacterName != null && item.CharacterName.Contains("#remove_#"))
            .ToList();

        while (InstanceObjectList.Where(item => item == null).ToList().Count > 0)
        {
            InstanceObjectList.Remove(InstanceObjectList.FirstOrDefault(item => item == null));
        }

        for (int i = objectsForRemove.Count - 1; i >= 0; i--)
        {
            // Matched by the name AddBeaconObject builds from the beacon's Id.
            var serverObject = InstanceObjectList.FirstOrDefault(item => item.name == "#navigationbeacon_#" + objectsForRemove[i].Id);
            if (serverObject != null)
            {
                var script = serverObject.GetComponent<NavigationBeaconLogic>();
                if (script != null)
                {
                    TargetPointersController.FindAndDeletePointer(script.TargetPointer);

                    InstanceObjectList.Remove(script.gameObject);
                    if (script.gameObject != null)
                    {
                        Destroy(script.gameObject);
                    }
                }
            }
            // The model entry is removed even when no matching GameObject was found.
            MainDataModel.Beacons.Remove(objectsForRemove[i]);
        }
    }

    private void AddContainerObject()
    {
        var objectsForCreate = MainDataModel.Containers.Where(item => item.WithGameObject == false).ToList();
        for (int i = 0; i < objectsForCreate.Count; i++)
        {
            // All containers share one prefab; the name #container_# plus Id is the key
            // DeleteContainerObject searches for.
            var thisObject = Instantiate(_containerPrefab);
            thisObject.transform.parent = _shipsForSpace.transform;
            thisObject.transform.position = new Vector3((float)objectsForCreate[i].X, (float)objectsForCreate[i].Y, 5);
            thisObject.name = "#container_#" + objectsForCreate[i].Id;

            var script = thisObject.GetComponent<ContainerLogic>();

            script.TargetPointer = TargetPointersController.GetNewPointer(thisObject, PointerType.Container);

            script.ThisObject = objectsForCreate[i];

            ContainerObjectList.Add(script);
            objectsForCreate[i].WithGameObject = true;
        }
    }

    /// <summary>
    /// Удаление объектов обломков
    /// </summary>
    private void DeleteWreckObject()
    {
        // Marked wrecks are collected first and then removed from the lists in reverse order.
        List<Wreck> objectsForRemove = MainDataModel.Wrecks.Where(item => item.CharacterName.Contains("#remove_#")).ToList();

        while (WreckObjectList.Where(item => item == null).ToList().Count > 0)
        {
            WreckObjectList.Remove(WreckObjectList.FirstOrDefault(item => item == null));
        }

        for (int i = objectsForRemove.Count - 1; i >= 0; i--)
        {
            // A match needs both the name built in AddWreckObject and the marker on the script's
            // own model object.
            var serverObject = WreckObjectList.FirstOrDefault(item => item.name == "#wreck_#" + objectsForRemove[i].Id && item.ThisObject.CharacterName.Contains("#remove_#"));
            if (serverObject != null)
            {
                TargetPointersController.FindAndDeletePointer(serverObject.TargetPointer);

                WreckObjectList.Remove(serverObject);
                if (serverObject.gameObject != null)
                {
                    Destroy(serverObject.gameObject);
                }
            }
            MainDataModel.Wrecks.Remove(objectsForRemove[i]);
        }
    }

    /// <summary>
    /// Удаление объектов контейнеров
    /// </summary>
    private void DeleteContainerObject()
    {
        List<Container> objectsForRemove = MainDataModel.Containers.Where(item => item.CharacterName.Contains("#remove_#")).ToList();

        while (ContainerObjectList.Where(item => item == null).ToList().Count > 0)
        {
            ContainerObjectList.Remove(ContainerObjectList.FirstOrDefault(item => item == null));
        }

        for (int i = objectsForRemove.Count - 1; i >= 0; i--)
        {
            // As with wrecks, both the creation-time name and the marker on the script's model
            // object must match.
            var serverObject = ContainerObjectList.FirstOrDefault(item => item.name == "#container_#" + objectsForRemove[i].Id && item.ThisObject.CharacterName.Contains("#remove_#"));
            if (serverObject != null)
            {
                TargetPointersController.FindAndDeletePointer(serverObject.TargetPointer);

                ContainerObjectList.Remove(serverObject);
                if (serverObject.gameObject != null)
                {
                    Destroy(serverObject.gameObject);
                }
            }
            MainDataModel.Containers.Remove(objectsForRemove[i]);
        }
    }

    /// <summary>
    /// Удаление объектов астероидов
    /// </summary>
    private void DeleteAsteroidObject()
    {
        // Asteroids with a null CharacterName are never collected for removal.
        List<Asteroid> objectsForRemove = MainDataModel.Asteroids.Where(item => item.CharacterName != null && item.CharacterName.Contains("#remove_#")).ToList();

        while (AsteroidObjectList.Where(item => item == null).ToList().Count > 0)
        {
            AsteroidObjectList.Remove(AsteroidObjectList.FirstOrDefault(item => item == null));
        }

        for (int i = objectsForRemove.Count - 1; i >= 0; i--)
        {
            // The name is rebuilt with the same prefix rule as in AddAsteroidObject.
            var serverObject = AsteroidObjectList.FirstOrDefault(item => item.name == (objectsForRemove[i].IsPartOfAsteroid ? "#partofasteroid_#" : "#asteroid_#") + objectsForRemove[i].Id && item.ThisObject.CharacterName.Contains("#remove_#"));
            if (serverObject != null)
            {
                TargetPointersController.FindAndDeletePointer(serverObject.TargetPointer);

                AsteroidObjectList.Remove(serverObject);
                if (serverObject.gameObject != null)
                {
                    Destroy(serverObject.gameObject);
                }
            }
            MainDataModel.Asteroids.Remove(objectsForRemove[i]);
        }
    }

    #endregion
}
