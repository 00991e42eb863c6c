/*
 * Drives the player's ship and the map view every frame. In space it reads a mouse click or a
 * single touch, either selecting a ship, wreck or station or setting a move destination that is
 * sent to the app server at most once a second. It then advances the ship's movement, writes the
 * resulting position back into MainDataModel and steps a warp state machine that clears and
 * reloads location content and reconnects to the app server. It also refills and respawns the ship
 * at the first station when its armor runs out. On the map view a click instead selects a star
 * system or an instance. Most state is static so other controllers can raise flags such as
 * NeedUpdateLocation or ViewLootRadius, or call LoadLocation and StartShipScript directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SqlAdapter;
using netAPP;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Text = UnityEngine.UI.Text;

/// <summary>
/// One MonoBehaviour whose Update holds all per-frame player logic; its static members act as
/// shared flags read and written by other UI and network code.
/// </summary>
public class MainPlayerController : MonoBehaviour
{
    /// <summary>
    /// Used to test whether a click or touch lands on a UI element; OnEnable turns the component
    /// off when it is not assigned, so Update never runs without it.
    /// </summary>
    [SerializeField]
    EventSystem _eventSystem;

    [SerializeField] 
    GameObject _background;

    [SerializeField]
    SpriteRenderer _lootRadiusFrame;

    [SerializeField]
    Camera _mapCamera;

    /// <summary>
    /// Taken from the player ship object during initialisation; its points are zeroed on every
    /// pauseTime tick and set again to current position and destination only while a free flight is
    /// in progress.
    /// </summary>
    LineRenderer _courseOfShipLine;

    /// <summary>
    /// Every renderer in this list has its points zeroed on the same tick as the course line, so
    /// the list must be assigned before the ship is initialised or the foreach throws.
    /// </summary>
    internal static List<LineRenderer> ModulesLineRendererList;

    internal static bool IsWarpStart = false;

	internal static bool IsDockingZone = false;

	internal static StationLogic StationObject = null;

    internal static bool MovingRotation = false;

	internal static bool ViewLootRadius = false;

    internal static bool IsMoving = false;

    internal static bool PlayerShipScriptNow = false;

    /// <summary>
    /// Starts true and stays true until the player ship object exists and its ShipLogic is cached;
    /// all space logic in Update waits for it to turn false.
    /// </summary>
    internal static bool IsShipInit = true;

    /// <summary>
    /// Set when NeedUpdateLocation is consumed and cleared in the space branch, which then calls
    /// LoadLocation(true) followed by LoadLocation(false).
    /// </summary>
    internal static bool NeedResetInstans = false;

    internal static bool NeedUpdateLocation = false;

    /// <summary>
    /// Tag of the selection before a click, compared with the tag after it to decide whether the
    /// function panel and target UI must refresh.
    /// </summary>
    internal static string LastSelectedSpaceObjectTag = string.Empty;

	internal static ShipLogic PlayerShipLogic = null;

    Vector3 MousePos;
    /// <summary>
    /// Static so that StartShipScript can also set it; it is the far end of the drawn course line.
    /// </summary>
    static Vector2 NextNewPosition;

    /// <summary>
    /// Last warp state seen, so MainObjectScript.UpdateWarpInfo is called once per state change
    /// rather than every frame.
    /// </summary>
    WarpingState _lastWarpingState;

    float _skillCheckPauseTime = 1f;
    float _skillCheckNextTime;

    float _productionCheckPauseTime = 1f;
    float _productionCheckNextTime;

    /// <summary>
    /// Frames spent in the current warp stage while waiting for the expected movement interval; it
    /// is reset on every transition, so each stage's limit is counted from zero.
    /// </summary>
    int _warpStateCount = 0;

    /// <summary>
    /// nextTime and pauseTime are in seconds of Time.time, so the lines are cleared at most every
    /// 0.01 s; moduleCooldownTime is also compared with Time.time, giving 500 seconds between
    /// MainShipValue requests.
    /// </summary>
    float nextTime;
    float nextTimeAfterModuleCooldown;
    float pauseTime = 0.01f;
    float moduleCooldownTime = 500f;

    internal Ray ray;

    static BasicSpaceObject _currentSelectedSpaceObject;

    /// <summary>
    /// Falls back to the player's ShipLogic when nothing is stored or when the stored component's
    /// object compares equal to null through Unity's destroyed-object check, so callers get the
    /// player ship instead of null after a clear.
    /// </summary>
    internal static BasicSpaceObject CurrentSelectedSpaceObject
    {
        get
        {
            if (_currentSelectedSpaceObject != null)
            {
                if (_currentSelectedSpaceObject.gameObject != null)
                    return _currentSelectedSpaceObject;
            }
            else
                return PlayerShipLogic;

            return PlayerShipLogic;
        }
        set
        {
            _currentSelectedSpaceObject = value;
        }
    }

    /// <summary>
    /// Disables the component when a required reference is missing; both checks run so every
    /// missing field is logged.
    /// </summary>
    void OnEnable()
    {
        if (_eventSystem == null)
        {
            Debug.Log("_eventSystem is not set.");
            enabled = false;
        }
        if (_background == null)
        {
            Debug.Log("_background is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// DateTime ticks of the last Move command; adding TimeSpan.TicksPerSecond (10,000,000) limits
    /// Move sends to one per second.
    /// </summary>
    long lastMoveSendTime;

    void Update()
    {

        // A location update forces the map state to Empty so the space branch runs, and schedules
        // the clear-and-reload of instance objects there.
        if (NeedUpdateLocation)
        {
            NeedUpdateLocation = false;

            MainController.MapState = MapStateEnum.Empty;
            NeedResetInstans = true;
        }

        if (IsShipInit)
        {
            // Initialisation waits until MainObjectScript has created the player ship; the
            // ShipLogic and LineRenderer are cached from that same object.
            if (PlayerShipLogic == null && MainObjectScript.PlayerShipGO != null)
            {
                PlayerShipLogic = MainObjectScript.PlayerShipGO.GetComponent<ShipLogic>();

                _courseOfShipLine = MainObjectScript.PlayerShipGO.GetComponent<LineRenderer>();
                _courseOfShipLine.material = new Material(Shader.Find("Custom/VertexColors"));

                IsShipInit = false;
            }
        }


        if (MainController.MapState == MapStateEnum.Empty)
        {
            if (!IsShipInit)
            {
                if (MainController.GameState == GameStateEnum.GameOnSpace ||
                    MainController.GameState == GameStateEnum.GameOnStation ||
                    MainController.GameState == GameStateEnum.SelfDestruct)
                {
                    if (MainObjectScript.PlayerShipGO)
                    {
                        // Every 0.01 s all course and module lines are collapsed to the origin so
                        // they disappear unless redrawn later in the frame;
                        // MainController.MainTime is advanced by a fixed step on the same tick.
                        if (Time.time > nextTime)
                        {
                            for (int i = 0; i < _courseOfShipLine.positionCount; i++)
                            {
                                _courseOfShipLine.SetPosition(i, Vector3.zero);
                            }

                            foreach (LineRenderer lr in ModulesLineRendererList)
                            {
                                for (int i = 0; i < lr.positionCount; i++)
                                {
                                    lr.SetPosition(i, Vector3.zero);
                                }
                            }

                            nextTime = Time.time + pauseTime;
                            MainController.MainTime = MainController.MainTime + 1000000;
                        }

                        if (!MainDataModel.PlayerShip.InStation)
                        {
                            // Exactly one touch counts as input; a mouse press is ignored while
                            // that touch is active.
                            bool isTouch = Input.touchCount == 1;

                            bool isMouseDown = Input.GetKeyDown(KeyCode.Mouse0) && !isTouch;

                            if (MainController.GameState == GameStateEnum.GameOnSpace && IsPointerOverUIObject() == false)
                            {
                                if (isMouseDown || isTouch)
                                {
                                    // Selection and move input are accepted only when the camera
                                    // is not zooming, no warp is running and no jump rotation is
                                    // in progress.
                                    if (!CameraScale.IsZoom)
                                    {
                                        if (MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Empty)
                                        {
                                            if (MainDataModel.JumpRotate == false)
                                            {
                                                // The click is turned into a world point with
                                                // Camera.main and tested against 2D colliders; the
                                                // move destination further down is projected with
                                                // MainObjectScript.MainCamera instead.
                                                Vector2 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                                                Collider2D overlapPoint = Physics2D.OverlapPoint(mouseWorldPoint);

                                                if (isMouseDown && !_eventSystem.IsPointerOverGameObject() ||
                                                    isTouch && !_eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                                                {
                                                    if (overlapPoint)
                                                    {
                                                        // The previous tag is read before clearing; after
                                                        // the clear, the getter returns the player ship
                                                        // until one of the branches below stores a new
                                                        // object.
                                                        LastSelectedSpaceObjectTag = CurrentSelectedSpaceObject.tag;
                                                        CurrentSelectedSpaceObject = null;

                                                        // Clicking the player's own ship removes the
                                                        // selection and the target pointers.
                                                        if (overlapPoint.gameObject.tag == "Player")
                                                        {
                                                            InSpaceUIViewLogic.ObjectIsSelected = false;

                                                            TargetPointersController.UpdatePointers(null);
                                                        }

                                                        else if (overlapPoint.gameObject.tag == "Ship" || overlapPoint.gameObject.tag == "Wreck")
                                                        {
                                                            // The BasicSpaceObject may sit on a child or a
                                                            // parent of the collider's object, so both are
                                                            // searched, child first.
                                                            CurrentSelectedSpaceObject = overlapPoint.gameObject.GetComponentInChildren<BasicSpaceObject>()
                                                                                 ?? overlapPoint.gameObject.GetComponentInParent<BasicSpaceObject>();

                                                            if (overlapPoint.gameObject.tag == "Ship" && CurrentSelectedSpaceObject != null && CurrentSelectedSpaceObject.ThisObject != null)
                                                            {
                                                                // A clicked ship that is already among the player's
                                                                // targets, matched by ship name and character name,
                                                                // also becomes the current target in the target UI.
                                                                Target target = MainDataModel.PlayerTargets.FirstOrDefault(t => t.ShipName == CurrentSelectedSpaceObject.ThisObject.ShipName && t.CharacterName == CurrentSelectedSpaceObject.ThisObject.CharacterName);

                                                                if (target != null)
                                                                    TargetUI.CurrentSelectedTargetNumber = target.TargetNumber;
                                                            }

                                                            InSpaceUIViewLogic.ObjectIsSelected = true;

                                                            TargetPointersController.UpdatePointers(CurrentSelectedSpaceObject);
                                                        }

                                                        else if (overlapPoint.gameObject.tag == "Station")
                                                        {
                                                            CurrentSelectedSpaceObject = overlapPoint.gameObject.GetComponentInChildren<BasicSpaceObject>()
                                                                                    ?? overlapPoint.gameObject.GetComponentInParent<BasicSpaceObject>();

                                                            InSpaceUIViewLogic.ObjectIsSelected = true;

                                                            TargetPointersController.UpdatePointers(CurrentSelectedSpaceObject);
                                                        }

                                                        else
                                                        {
                                                            InSpaceUIViewLogic.ObjectIsSelected = false;
                                                            TargetPointersController.UpdatePointers(null);
                                                        }

                                                        if (InSpaceUIViewLogic.ObjectIsSelected)
                                                            ViewGlobalController.FunctionPanelView.NeedUpdate = true;

                                                        // A change of selected tag, e.g. from a Ship to a
                                                        // Wreck, refreshes both the function panel and the
                                                        // target UI.
                                                        if (LastSelectedSpaceObjectTag != CurrentSelectedSpaceObject.tag)
                                                        {
                                                            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                                                            TargetUI.NeedUpdateTarget = true;
                                                        }
                                                    }
                                                }

                                                // Movement uses the same not-over-UI test again,
                                                // separately from selection.
                                                if (isMouseDown && !_eventSystem.IsPointerOverGameObject() ||
                                                    isTouch && !_eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                                                {
                                                    if (MainController.GameState == GameStateEnum.GameOnSpace && MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.Empty)
                                                    {
                                                        // Movement happens only when the click left nothing
                                                        // selected, hit no collider, or hit a station; e.g.
                                                        // clicking a wreck selects it and does not move the
                                                        // ship. Outside offline test mode the one-second
                                                        // throttle must also have expired.
                                                        if ((!InSpaceUIViewLogic.ObjectIsSelected || !overlapPoint || (overlapPoint && overlapPoint.gameObject.tag == "Station")) &&
                                                            (MainObjectScript.OfflineTest || lastMoveSendTime + TimeSpan.TicksPerSecond < DateTime.Now.Ticks))
                                                        {
                                                            // The screen point is projected onto the z = 0
                                                            // plane; if the ray does not meet the plane,
                                                            // NextNewPosition keeps the raw screen coordinates
                                                            // assigned just before.
                                                            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                                                            MousePos = Input.mousePosition;
                                                            NextNewPosition = new Vector2(MousePos.x, MousePos.y);
                                                            Plane plane = new Plane(Vector3.forward, Vector3.zero);

                                                            ray = MainObjectScript.MainCamera.ScreenPointToRay(Input.mousePosition);

                                                            float dist = 0;
                                                            if (plane.Raycast(ray, out dist))
                                                                NextNewPosition = ray.GetPoint(dist);

                                                            MovingRotation = true;

                                                            MainDataModel.PlayerShip.DestinationPoint = NextNewPosition;

                                                            // A new manual destination clears the warping flag
                                                            // on any pending destination.
                                                            if (MainDataModel.PlayerShip.Move.NewDest != null)
                                                                MainDataModel.PlayerShip.Move.NewDest.IsWarping = false;

                                                            // In offline test mode the server is not told and
                                                            // the throttle timestamp is not updated, so every
                                                            // click moves the ship.
                                                            if (!MainObjectScript.OfflineTest)
                                                            {
                                                                lastMoveSendTime = DateTime.Now.Ticks;
                                                                MainController.AppServerClient.send(CommandEnum.Move, MainDataModel.PlayerShip.DestinationPoint);
                                                            }

                                                            IsMoving = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // ShipLogic advances movement from the data model; the renderer is
                            // then rotated about the z axis to the ship's current angle.
                            PlayerShipLogic.ShipMoveUpdate(MainDataModel.PlayerShip);
                            MainObjectScript.PlayerShipRenderer.gameObject.transform.rotation = Quaternion.AngleAxis(MainDataModel.PlayerShip.CurrentAngle, Vector3.forward);

                            // The position computed by the movement model is pushed to the
                            // transform, camera and background, then read back from the transform
                            // into CurrentPosition and its X and Y copies.
                            SetNewCurrentPosition(MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.Get_UnityEngine_Vector2());

                            MainDataModel.PlayerShip.CurrentPosition = new Vector2(MainObjectScript.PlayerShipGO.gameObject.transform.position.x,
    MainObjectScript.PlayerShipGO.gameObject.transform.position.y);
                            MainDataModel.PlayerShip.CurrentX = MainDataModel.PlayerShip.CurrentPosition.x;
                            MainDataModel.PlayerShip.CurrentY = MainDataModel.PlayerShip.CurrentPosition.y;

                            // Evaluated before warp handling so that both the arrival check and
                            // the course-line drawing below use the same result.
                            bool isCompleted = MainDataModel.PlayerShip.Move.IsFinishPoint();

                            // Clearing comes before reloading, so objects from the old instance
                            // are marked for removal before the new instance is built.
                            if (NeedResetInstans)
                            {
                                NeedResetInstans = false;
                                LoadLocation(true);
                                LoadLocation(false);
                            }

                            // Jump rotation ends once a warp state has been entered.
                            if (MainDataModel.JumpRotate == true && MainDataModel.PlayerShip.Move.WarpingState != WarpingState.Empty)
                                MainDataModel.JumpRotate = false;

							if (_lastWarpingState != MainDataModel.PlayerShip.Move.WarpingState)
							{
								_lastWarpingState = MainDataModel.PlayerShip.Move.WarpingState;
								MainObjectScript.UpdateWarpInfo();
							}

							// перелет
							if (MainDataModel.PlayerShip.Move.WarpingState != WarpingState.Empty)
							{
								// Stages advance on the movement interval type, with frame-count
								// fallbacks: at 60 frames per second, 500 frames of motion in
								// Jump1_Start is about 8.3 s, and 100 frames of stop in Jump4 or
								// Jump5 about 1.7 s. Jump3_Finish makes no transition in this
								// method.
								switch (MainDataModel.PlayerShip.Move.WarpingState)
								{
									case WarpingState.Jump1_Start:
										// Leaving Jump1_Start stops the app server client; Jump2
										// then reconnects it.
										if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.braking)
										{
											MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump2;
											MainController.AppServerClient.stop();
											_warpStateCount = 0;
										}
										else if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.motion && _warpStateCount >= 500)
										{
											MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump2;
											MainController.AppServerClient.stop();
											_warpStateCount = 0;
										}
										else
											_warpStateCount++;
										break;

									case WarpingState.Jump2:
										// Jump2 lasts a single frame: it marks old location
										// objects for removal and reconnects to the app server
										// address held by the login client.
										LoadLocation(true);
										MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump3_Finish;
										MainController.AppServerClient.stop();
										MainController.AppServerClient.start(MainController.LoginClient.AppServerIp);
										break;

									case WarpingState.Jump3_Finish:
										break;

									case WarpingState.Jump4_NewJump:
										if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.motion)
										{
											MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump5;
											// When the new jump is underway, content for the
											// target location is loaded through
											// LoadLocation(false).
											LoadLocation(false);
											_warpStateCount = 0;
										}
										else if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.stop && _warpStateCount >= 100)
										{
											MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump5;
											LoadLocation(false);
											_warpStateCount = 0;
										}
										else
											_warpStateCount++;
										break;

									case WarpingState.Jump5:
										if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.braking)
										{
											MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump6_Finish;
											_warpStateCount = 0;
										}
										else if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.stop && _warpStateCount >= 100)
										{
											MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump6_Finish;
											_warpStateCount = 0;
										}
										else
											_warpStateCount++;
										break;

									case WarpingState.Jump6_Finish:
										// The warp ends only when the ship has fully stopped, and
										// the space view is refreshed afterwards.
										if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.stop)
										{
											MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Empty;
                                            ViewGlobalController.InSpaceView.NeedUpdate = true;
                                        }
										
										break;

									case WarpingState.Jump7_StartExit:
										// Jump7_StartExit calls MainObjectScript.Exit on every
										// frame of braking, not just the first one.
										if (MainDataModel.PlayerShip.Move.GetIntervalType() == IntervalType.braking)
										{
											MainObjectScript.Exit();
										}
										break;
								}
							}
							else
							{
								// Arrival clears IsMoving only for free flight; a scripted flight
								// keeps it set.
								if (isCompleted && IsMoving && MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.Empty)
								{
									IsMoving = false;
								}
								else if (!(MainDataModel.PlayerShip.DestinationPoint == MainDataModel.PlayerShip.CurrentPosition &&
								         (MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.FlyToStation ||
								         MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.FlyFromStation)))
								{
									// A pending jump-start flag is logged and cleared whenever the
									// ship is not sitting on its destination in a station flight
									// script.
									if (MainDataModel.IsJumpingStart)
									{
										Debug.LogError("JUMP START");
										MainDataModel.IsJumpingStart = false;
									}
								}
							}

                            // The course line is redrawn only while the ship has not arrived and
                            // is in free flight or a station flight, with no warp or jump
                            // rotation; z = 6 keeps it at a fixed depth.
                            if (!isCompleted && MainDataModel.PlayerShip.DestinationPoint != MainDataModel.PlayerShip.CurrentPosition)
                            {
                                if (MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.Empty ||
                                    (MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.FlyToStation ||
                                    MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.FlyFromStation))
                                {
                                    if (MainDataModel.PlayerShip.Move.WarpingState == WarpingState.Empty &&
                                        MainDataModel.PlayerShip.Move.IsWarping == false &&
                                        MainDataModel.JumpRotate == false)
                                    {
                                        _courseOfShipLine.SetVertexCount(2);
                                        _courseOfShipLine.SetPosition(0, new Vector3(MainDataModel.PlayerShip.CurrentPosition.x, MainDataModel.PlayerShip.CurrentPosition.y, 6));
                                        _courseOfShipLine.SetPosition(1, new Vector3(NextNewPosition.x, NextNewPosition.y, 6));
                                    }
                                }

                            }

                            Debug.DrawLine(MainDataModel.PlayerShip.DestinationPoint, MainDataModel.PlayerShip.CurrentPosition, Color.green);
                        }
                    }
                }

                // Module work also runs during self-destruct, but only while no ship script is
                // active.
                if (MainController.GameState == GameStateEnum.GameOnSpace || MainController.GameState == GameStateEnum.SelfDestruct)
                {
                    if (MainDataModel.PlayerShip != null && MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.Empty)
                    {
                        PlayerShipLogic.ModuleWorkUpdate();

                        // nextTimeAfterModuleCooldown starts at zero, so the first MainShipValue
                        // request goes out on the first frame that reaches this point.
                        if (Time.time > nextTimeAfterModuleCooldown)
                        {
                            nextTimeAfterModuleCooldown = Time.time + moduleCooldownTime;

                            MainController.AppServerClient.send(CommandEnum.MainShipValue, string.Empty);
                        }

                        // ViewLootRadius is a one-shot trigger: it restores the frame to full
                        // opacity and shows it.
                        if (ViewLootRadius == true)
                        {
                            ViewLootRadius = false;
                            _lootRadiusFrame.color = new Color(140f / 255f, 110f / 255f, 1f, 1f);
                            _lootRadiusFrame.gameObject.SetActive(true);
                        }

                        if (_lootRadiusFrame.gameObject.activeSelf)
                        {
                            // Each frame removes 0.0001 × Time.time from alpha, so the fade speeds
                            // up the longer the game has run; at Time.time = 100 it takes about
                            // 100 frames. A value that drops below zero becomes zero on the next
                            // frame, and the frame is then hidden.
                            _lootRadiusFrame.color = new Color(140f / 255f, 110f / 255f, 1f, _lootRadiusFrame.color.a > 0 ?
                                _lootRadiusFrame.color.a - 0.0001f * Time.time :
                                0);

                            if (_lootRadiusFrame.color.a == 0)
                                _lootRadiusFrame.gameObject.SetActive(false);
                        }
                    }
                }

                // здесь и происходит пополнение корабля игрока (и станции), если он умирает
                if (MainController.GameState == GameStateEnum.GameOnSpace)
                {
                    // Armor at or below zero is clamped and reported to the server. The ship is
                    // then switched to the station state, refilled to its maximum armor, shield
                    // and energy, and placed at the first station, so MainDataModel.Stations must
                    // not be empty.
                    if (MainDataModel.PlayerShip != null && MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor <= 0)
                    {
                        MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor = 0;

                        Debug.Log("Корабль игрока уничтожен.");

                        MainController.AppServerClient.send(CommandEnum.MainShipValue, string.Empty);

                        InSpaceUIViewLogic.ObjectIsSelected = true;

                        NowOnStation();

                        MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor = MainDataModel.PlayerShip.ArmorMax;
                        MainDataModel.PlayerShip.ShipCurrentValues.CurrentShield = MainDataModel.PlayerShip.ShieldMax;
                        MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy = MainDataModel.PlayerShip.EnergyMax;

                        MainDataModel.CurrentStation = MainDataModel.Stations[0];

                        SetNewCurrentPosition(new Vector2((float)MainDataModel.Stations[0].X, (float)MainDataModel.Stations[0].Y));
                    }
                }

                // On the station screen the main camera is pinned to a fixed position.
                if (MainController.GameState == GameStateEnum.GameOnStation)
                    MainObjectScript.MainCamera.transform.position = new Vector3(0, 0, -15);
            }
        }
        else if (MainController.MapState != MapStateEnum.Empty && !MainObjectScript.IsEditMode)
        {
            // Map input is mouse only, is ignored in edit mode and uses the map camera for the
            // world point.
            bool isMouseDown = Input.GetKeyDown(KeyCode.Mouse0);

            if (isMouseDown)
            {
                Vector2 mouseWorldPoint = _mapCamera.ScreenToWorldPoint(Input.mousePosition);

                Collider2D overlapPoint = Physics2D.OverlapPoint(mouseWorldPoint);

                // Clicks on UI, on empty space and on map objects tagged Station are ignored; any
                // other hit clears the in-space selection.
                if (!_eventSystem.IsPointerOverGameObject() && overlapPoint && overlapPoint.gameObject.tag != "Station")
                {
                    CurrentSelectedSpaceObject = null;

                    if (overlapPoint.gameObject.tag == "MapSystem" || overlapPoint.gameObject.tag == "MapStar" || overlapPoint.gameObject.tag == "MapInstance")
                    {
                        if (overlapPoint.gameObject.tag == "MapSystem")
                        {
                            // Only one map object is selected at a time: the previously selected
                            // object and the previous current object are both unmarked before the
                            // new one is marked.
                            GameObject mapObjectWaitUnselect =
                                MainObjectScript.SystemsMapObjectList.FirstOrDefault(item => item.GetComponent<MapObjectLogic>() != null && item.GetComponent<MapObjectLogic>().IsSelected);

                            if (mapObjectWaitUnselect != null)
                                mapObjectWaitUnselect.GetComponent<MapObjectLogic>().IsSelected = false;


                            GameObject mapObjectWaitUnCurrentObject =
                               MainObjectScript.SystemsMapObjectList.FirstOrDefault(item => item.GetComponent<MapObjectLogic>() != null && item.GetComponent<MapObjectLogic>().IsCurrentObject);

                            if (mapObjectWaitUnCurrentObject != null)
                                mapObjectWaitUnCurrentObject.GetComponent<MapObjectLogic>().IsCurrentObject = false;


                            // The clicked object's index in SystemsMapObjectList is used as an
                            // index into StarSystems, so the two lists must be in the same order
                            // and of the same length.
                            MapTab.SelectedSystemId = MainDataModel.StarSystems[MainObjectScript.SystemsMapObjectList.IndexOf(overlapPoint.gameObject)].SystemsID;

                            overlapPoint.gameObject.GetComponent<MapObjectLogic>().IsSelected = true;
                        }
                        else if (overlapPoint.gameObject.tag == "MapInstance" || overlapPoint.gameObject.tag == "MapStar")
                        {
                            GameObject mapObjectWaitUnselect =
                               MainObjectScript.SolarSystemObjectList.FirstOrDefault(item => item.GetComponent<MapObjectLogic>() != null && item.GetComponent<MapObjectLogic>().IsSelected);

                            if (mapObjectWaitUnselect != null)
                                mapObjectWaitUnselect.GetComponent<MapObjectLogic>().IsSelected = false;


                            GameObject mapObjectWaitUnCurrentObject =
                               MainObjectScript.SolarSystemObjectList.FirstOrDefault(item => item.GetComponent<MapObjectLogic>() != null && item.GetComponent<MapObjectLogic>().IsCurrentObject);

                            if (mapObjectWaitUnCurrentObject != null)
                                mapObjectWaitUnCurrentObject.GetComponent<MapObjectLogic>().IsCurrentObject = false;


                            overlapPoint.gameObject.GetComponent<MapObjectLogic>().IsSelected = true;
                            // The instance id is the 1-based list position, e.g. the third object
                            // in SolarSystemObjectList gives id 3.
                            MapTab.SelectedInstanceId = MainObjectScript.SolarSystemObjectList.IndexOf(overlapPoint.gameObject) + 1;
                        }

                        MapTab.NeedUpdateAfterObjectSelect = true;
                    }
                }
            }
        }

        // Checked once a second in any game or map state; only the first entry's end date is
        // compared with server time, and the server is asked to confirm the finished skill.
        if (Time.time > _skillCheckNextTime)
        {
            _skillCheckNextTime = Time.time + _skillCheckPauseTime;

            if (MainDataModel.CurrentLearningUserSkills.Any())
            {
                DateTime? firstEndDate = MainDataModel.CurrentLearningUserSkills.FirstOrDefault().EndDate;

                if (firstEndDate.HasValue && firstEndDate <= DataSource.Source.GetCurrentServerTime())
                    MainController.AppServerClient.send(CommandEnum.CheckMyLearningSkills, string.Empty);
            }
        }

        // Also once a second: if any production item's finish time has passed on the server clock,
        // a single check request is sent.
        if (Time.time > _productionCheckNextTime)
        {
            _productionCheckNextTime = Time.time + _productionCheckPauseTime;

            if (MainDataModel.UserCurrentProduction.Any())
            {
                CurrentProduction cp = MainDataModel.UserCurrentProduction.FirstOrDefault(p => p.FinishDateTime <= DataSource.Source.GetCurrentServerTime());

                if (cp != null)
                    MainController.AppServerClient.send(CommandEnum.CheckMyProduction, string.Empty);
            }
        }
    }

    /// <summary>
    /// Raycasts every UI raycaster at the mouse position; any hit counts as the pointer being over
    /// UI.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);

        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    /// <summary>
    /// Moves the ship and everything that follows it. If no camera target is set, the ship becomes
    /// the target, and the camera is updated only when it follows the ship. The background is
    /// placed at z = 100, and the loot frame at z = -4 only while it is visible.
    /// </summary>
    void SetNewCurrentPosition(Vector2 newPosition)
    {
        MainObjectScript.PlayerShipGO.gameObject.transform.position = newPosition;

        if (CameraTarget.CurrentCameraTarget == null)
            CameraTarget.CurrentCameraTarget = MainObjectScript.PlayerShipGO;

        if (MainObjectScript.PlayerShipGO.gameObject == CameraTarget.CurrentCameraTarget)
            CameraTarget.CameraPositionUpdate();

        _background.transform.position = new Vector3(newPosition.x, newPosition.y, 100);

        MainDataModel.PlayerShip.CurrentPosition = newPosition;

        if(_lootRadiusFrame.gameObject.activeSelf)
            _lootRadiusFrame.transform.position = new Vector3(newPosition.x, newPosition.y, -4f);
    }

    /// <summary>
    /// With true, every dynamic object is marked for removal and the instance objects are reset.
    /// With false, the wait for a new instance connection ends and objects are reloaded for
    /// NeedLoadLocation when set, otherwise for the character's current system and instance.
    /// </summary>
    internal static void LoadLocation(bool needClearDynamicLocationData)
    {
        if (needClearDynamicLocationData)
        {
            ShipClear();
            WreckClear();
            AsteroidClear();
            BeaconClear();
            ContainerClear();

            MainObjectScript.ResetInstanceObjects();
        }
        else
        {
			LoginServerClient.IsWaitingForNewInstanceConnect = false;

            if (MainDataModel.NeedLoadLocation == null)
                MainObjectScript.ReLoadInstanceObjects(MainDataModel.CurrentCharacter.SystemID, MainDataModel.CurrentCharacter.InstanceID);
            else
                MainObjectScript.ReLoadInstanceObjects(MainDataModel.NeedLoadLocation.SystemID, MainDataModel.NeedLoadLocation.InstanceID);
        }
    }

    /// <summary>
    /// Marks each ship by appending the removal marker to its character name once; a repeated call
    /// leaves names already marked unchanged, e.g. X becomes X#remove_# and stays so.
    /// </summary>
    internal static void ShipClear()
    {

        foreach (ShipBasic sb in MainDataModel.Ships)
        {
            if (!sb.CharacterName.Contains("#remove_#"))
                sb.CharacterName = sb.CharacterName + "#remove_#";
        }
    }

    internal static void WreckClear()
    {
        foreach (Wreck wr in MainDataModel.Wrecks)
        {
            if (!wr.CharacterName.Contains("#remove_#"))
                wr.CharacterName = wr.CharacterName + "#remove_#";
        }
    }

    internal static void AsteroidClear()
    {
        foreach (Asteroid ast in MainDataModel.Asteroids)
        {
            // Unlike the other clear methods, an unmarked asteroid name is replaced by the marker
            // alone, which also covers a null name.
            if (ast.CharacterName == null || ast.CharacterName.Contains("#remove_#") == false)
                ast.CharacterName = "#remove_#";
        }
    }

    internal static void ContainerClear()
    {
        foreach (Container cont in MainDataModel.Containers)
        {
            if (!cont.CharacterName.Contains("#remove_#"))
                cont.CharacterName = cont.CharacterName + "#remove_#";
        }
    }

    internal static void BeaconClear()
    {
        foreach (NavigationBeacon beacon in MainDataModel.Beacons)
        {
            // A null beacon name is concatenated as empty, so it becomes just the marker.
            if (beacon.CharacterName == null || !beacon.CharacterName.Contains("#remove_#"))
                beacon.CharacterName = beacon.CharacterName + "#remove_#";
        }
    }

    /// <summary>
    /// Puts the player into the space-to-station transition: the ship script is reset, the space
    /// and terminal views are flagged for refresh, all targets are dropped and every active
    /// equipment item is switched off.
    /// </summary>
    internal static void NowOnStation()
    {
        PlayerShipScriptNow = false;

        MainDataModel.PlayerShip.ShipScriptState = ShipScriptStateEnum.Empty;

        MainController.GameState = GameStateEnum.GameFromSpaceToStation;
        ViewGlobalController.InSpaceView.NeedUpdate = true;

        ViewGlobalController.TerminalTabControllerView.NeedUpdate = true;

        
        MainDataModel.PlayerTargets = new List<Target>();

        foreach (ShipEquipment se in MainDataModel.PlayerShip.UserShipEquipment.Where(item => item.IsActiveNow))
            se.IsActiveNow = false;

        Debug.Log("GameFromSpaceToStation");
    }

    /// <summary>
    /// Adds an unread system notification: an arrival message naming the location when the current
    /// location has no station name, otherwise a welcome to that station.
    /// </summary>
    static void NowOnNewLocation()
    {
        string stationName = TextHelper.GetStationNameByUserLocation(MainDataModel.CurrentCharacter.SystemID, MainDataModel.CurrentCharacter.InstanceID);

        MainDataModel.MessageList.Add(new ChatMessage
        {
            ChatId = "SystemNotification",
            MessageIsReaded = false,
            Text = string.IsNullOrEmpty(stationName) ?
                        "Вы прилетели к " + TextHelper.GetLocationNameBySystemIdAndInstanceId(MainDataModel.CurrentCharacter.SystemID, MainDataModel.CurrentCharacter.InstanceID) :
                        "Добро пожаловать на территорию станции " + stationName,
        });
    }

    /// <summary>
    /// Starts a scripted flight toward (x, y). While the script state is not Empty, click movement
    /// and arrival handling in Update are skipped, and the course line is drawn only for station
    /// flight states.
    /// </summary>
    internal static void StartShipScript(float x, float y, ShipScriptStateEnum shipScriptState)
    {
        MainDataModel.PlayerShip.ShipScriptState = shipScriptState;
        NextNewPosition = new Vector2(x, y);
        IsMoving = true;

        if (MainDataModel.PlayerShip.Move.IsFinishPoint() && IsMoving)
        { 
        }
    }
}
