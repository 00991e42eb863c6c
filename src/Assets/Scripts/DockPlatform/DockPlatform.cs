/*
 * Plays animations for one dock bay. Other code queues HangarState steps through AddStateToList,
 * and Update plays them one at a time, so the hatches, the lifting platform and its rotating part
 * move in the order they were queued. A step taken from the queue starts on the next frame. A
 * gradual step repeats each frame until its target is reached, then sets CurrentState back to
 * Empty so the next step can be taken. Instant steps snap to their end position in a single frame.
 * InstShipUpdate rebuilds the ship model and container count from MainDataModel, and the result
 * depends on whether this instance is the left, right or player's platform in MainObjectScript.
 */
using System.Collections.Generic;
using UnityEngine;
using SqlAdapter;

public class DockPlatform : MonoBehaviour
{
    [SerializeField] private TextMesh _textDockNumber1Mesh;
    [SerializeField] private TextMesh _textDockNumber2Mesh;
    [SerializeField] internal GameObject ParentObjectForShip;
    [SerializeField] internal GameObject MovingPartOfPlatform;
    [SerializeField] private GameObject _topHatch;
    [SerializeField] private GameObject _bottomHatch;
    [SerializeField] private GameObject _platformPartForRotation;
    [SerializeField] private GameObject VisiblePlatform;
    /// <summary>
    /// Needs at least MAXCONTAINERS entries, because UpdateContainers indexes the first ten without
    /// checking the count.
    /// </summary>
    [SerializeField] private List<GameObject> _containersOnPlatform = new List<GameObject>();

    // Hatch positions
    private const float _topHatchCloseYPosition = 0.14f;

    private const float _bottomHatchCloseYPosition = -0.12f;
    private const float _topHatchOpenYPosition = 0.35f;
    private const float _bottomHatchOpenYPosition = -0.34f;
    /// <summary>
    /// Per-frame step for both hatches: from closed to open, the top hatch moves 0.21 up (about 105
    /// frames) and the bottom one 0.22 down (about 110 frames), so the bottom hatch decides when an
    /// open step ends.
    /// </summary>
    private const float _hatchOpenAndCloseSpeed = 0.002f;

    // Platform positions
    private const float _platformWithoutShipYPosition = 2.35f;

    private const float _platformWithShipYPosition = 0.78f;
    /// <summary>
    /// Moving between 0.78 and 2.35 at 0.01 per frame takes about 157 frames.
    /// </summary>
    private const float _platformOpenAndCloseSpeed = 0.01f;
    /// <summary>
    /// Degrees per frame applied around the z axis by RotatePlatformToN.
    /// </summary>
    private const float _platformRotationSpeed = 1f;

    internal ShipBasic DockShip;
    /// <summary>
    /// First-in, first-out list of pending steps; Update removes entry 0 only when CurrentState is
    /// Empty, so two steps never run at once.
    /// </summary>
    internal List<HangarState> HangarStateList = new List<HangarState>();
    internal GameObject ShipObject;

    /// <summary>
    /// Both numbers start at -1, so the label is not written until HangarNumber changes or a
    /// WarpTextVisible step runs.
    /// </summary>
    internal int HangarNumber = -1;
    private int _currentHangarNumber = -1;

    /// <summary>
    /// The step being played; Empty means idle and ready to take the next queued step.
    /// </summary>
    private HangarState CurrentState = HangarState.Empty;
    private int _countOfContainersForCurrentAnimation;
    /// <summary>
    /// Per-frame flag shared by the two gradual hatch steps.
    /// </summary>
    bool _ready = true;

    private const int MAXCONTAINERS = 10;

    /// <summary>
    /// Read by DockCargoPlatform; for the side platforms it is switched in SetUpdate of the
    /// player's platform.
    /// </summary>
    internal bool PlatformIsVisible => VisiblePlatform.activeSelf;

    private void UpdatePlatformText()
    {
        _textDockNumber1Mesh.text = TextHelper.GetDockPlatformName(HangarNumber);
        _textDockNumber2Mesh.text = TextHelper.GetDockPlatformName(HangarNumber);
    }

    /// <summary>
    /// Shows the first currentStorageCount of the ten container objects. With 3, indexes 0, 1 and 2
    /// are active and 3 to 9 hidden; a count of 10 or more shows all ten, and 0 or less shows none.
    /// </summary>
    internal void UpdateContainers(int currentStorageCount)
    {
        _countOfContainersForCurrentAnimation = currentStorageCount;
        for (int i = 0; i < MAXCONTAINERS; i++)
        {
            _containersOnPlatform[i].SetActive(_countOfContainersForCurrentAnimation >= i + 1);
        }
    }

    internal void AddStateToList(HangarState newState)
    {
        HangarStateList.Add(newState);
    }

    // Update is called once per frame
    private void Update()
    {
        // Текст обновляется только тогда, когда номер пристыковки изменился.
        if (_currentHangarNumber != HangarNumber)
        {
            _currentHangarNumber = HangarNumber;
            UpdatePlatformText();
        }

        if (CurrentState == HangarState.Empty)
        {
            // The step taken here only starts on the next frame, so every queued step costs at
            // least one frame on top of its own work.
            if (HangarStateList.Count > 0)
            {
                CurrentState = HangarStateList[0];
                HangarStateList.RemoveAt(0);
            }
        }
        else
        {
            switch (CurrentState)
            {
                case HangarState.PlatformPositionToN:
                case HangarState.PlatformPositionToN_forUndock:
                    // Rises one step per frame until the local y reaches 2.35; the last step can
                    // pass the target by up to 0.01.
                    if (MovingPartOfPlatform.transform.localPosition.y < _platformWithoutShipYPosition)
                    {
                        MovingPartOfPlatform.transform.Translate(0, _platformOpenAndCloseSpeed, 0);
                    }
                    else
                    {
                        // The undock variant asks MainObjectScript to send the undock only after
                        // the platform has fully risen.
                        if (CurrentState == HangarState.PlatformPositionToN_forUndock)
                        {
                            MainObjectScript.SendUndock();
                        }
                        CurrentState = HangarState.Empty;
                    }
                    break;
                case HangarState.PlatformPositionToS:
                    // Lowers one step per frame until the local y is at or below 0.78.
                    if (MovingPartOfPlatform.transform.localPosition.y > _platformWithShipYPosition)
                    {
                        MovingPartOfPlatform.transform.Translate(0, -_platformOpenAndCloseSpeed, 0);
                    }
                    else
                    {
                        CurrentState = HangarState.Empty;
                    }
                    break;
                // Refreshes the label, hides the fast panel and puts the warp info view into its
                // undock animation state, marked for redraw, all within one frame.
                case HangarState.WarpTextVisible:
                    UpdatePlatformText();
                    ViewGlobalController.FastPanelView.SetActive(false);
                    ((WarpInfoUIViewLogic)ViewGlobalController.WarpInfoView).State = WarpInfoUIViewLogic.JumpUndockStates.Undock_Animation;
                    ViewGlobalController.WarpInfoView.NeedUpdate = true;
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.WarpTextHide:
                    ViewGlobalController.WarpInfoView.SetActive(false);
                    // The game switches to the station state only when arriving from space; if the
                    // game is already docked, its state is left unchanged.
                    if (MainController.GameState == GameStateEnum.GameOnSpace)
                    {
                        MainController.GameState = GameStateEnum.GameOnStation;
                    }
                    FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
                    ViewGlobalController.FastPanelView.NeedUpdate = true;
                    ViewGlobalController.FastPanelView.SetActive(true);
                    // Replaces whichever view is open with the station dock view.
                    ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.StationOnlyDockView);
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.HatchOpen:
                    // Reset at the start of each frame; if either hatch still has to move it is
                    // cleared, so the step ends only when both hatches have arrived.
                    _ready = true;
                    if (_topHatch.transform.localPosition.y < _topHatchOpenYPosition)
                    {
                        _topHatch.transform.Translate(0, _hatchOpenAndCloseSpeed, 0);
                        _ready = false;
                    }
                    if (_bottomHatch.transform.localPosition.y > _bottomHatchOpenYPosition)
                    {
                        _bottomHatch.transform.Translate(0, -_hatchOpenAndCloseSpeed, 0);
                        _ready = false;
                    }
                    if (_ready)
                    {
                        CurrentState = HangarState.Empty;
                    }
                    break;
                case HangarState.HatchClose:
                    _ready = true;
                    // Closing mirrors opening: the top hatch moves down to 0.14 and the bottom one
                    // up to -0.12.
                    if (_topHatch.transform.localPosition.y > _topHatchCloseYPosition)
                    {
                        _topHatch.transform.Translate(0, -_hatchOpenAndCloseSpeed, 0);
                        _ready = false;
                    }
                    if (_bottomHatch.transform.localPosition.y < _bottomHatchCloseYPosition)
                    {
                        _bottomHatch.transform.Translate(0, _hatchOpenAndCloseSpeed, 0);
                        _ready = false;
                    }
                    if (_ready)
                    {
                        CurrentState = HangarState.Empty;
                    }
                    break;
                case HangarState.InstHatchOpen:
                    // Keeps each hatch's x and z and sets only its height.
                    _topHatch.transform.localPosition = new Vector3(_topHatch.transform.localPosition.x,
                        _topHatchOpenYPosition, _topHatch.transform.localPosition.z);
                    _bottomHatch.transform.localPosition = new Vector3(_bottomHatch.transform.localPosition.x,
                        _bottomHatchOpenYPosition, _bottomHatch.transform.localPosition.z);
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.InstHatchClose:
                    _topHatch.transform.localPosition = new Vector3(_topHatch.transform.localPosition.x,
                        _topHatchCloseYPosition, _topHatch.transform.localPosition.z);
                    _bottomHatch.transform.localPosition = new Vector3(_bottomHatch.transform.localPosition.x,
                        _bottomHatchCloseYPosition, _bottomHatch.transform.localPosition.z);
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.InstShipUpdate:
                    SetUpdate();
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.InstPlatformPositionN:
                    // Unlike the hatch snaps, x and z are set to 0 here as well as the height.
                    MovingPartOfPlatform.transform.localPosition = new Vector3(0,
                        _platformWithoutShipYPosition, 0);
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.InstPlatformPositionS:
                    MovingPartOfPlatform.transform.localPosition = new Vector3(0,
                        _platformWithShipYPosition, 0);
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.InstRotatePlatformToN:
                    // Identity rotation.
                    _platformPartForRotation.transform.localRotation = new Quaternion(0, 0, 0, 1);
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.InstRotatePlatformToS:
                    _platformPartForRotation.transform.localRotation = new Quaternion(0, 0, 180, 0);
                    CurrentState = HangarState.Empty;
                    break;
                case HangarState.RotatePlatformToN:
                    // Compares the quaternion's z component, not an angle: the part turns by -1
                    // degree per frame until that component is no longer positive.
                    if (_platformPartForRotation.transform.localRotation.z > 0)
                    {
                        _platformPartForRotation.transform.Rotate(0, 0, -_platformRotationSpeed);
                    }
                    else
                    {
                        CurrentState = HangarState.Empty;
                    }
                    break;
                case HangarState.NewDialogChecking:
                    // The status is marked as sent before the request goes to the app server.
                    MainDataModel.CheckNewDialogEventStatus = MainDataModel.CheckDialogEventStatus.SendedToServer;
                    MainController.AppServerClient.send(CommandEnum.CheckStationEventsAfterDocking, string.Empty);
                    CurrentState = HangarState.Empty;
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the ship model and containers for whichever of the three MainObjectScript platforms
    /// this is. Neighbour ships come from MainDataModel.ShipsOnAroundDock, and the player's own
    /// ship comes from MainDataModel.PlayerShip.
    /// </summary>
    private void SetUpdate()
    {
        //Left
        if (this == MainObjectScript.LeftDockPlatform)
        {
            // The left neighbour is looked for only in entry 0, and only counts when its hangar is
            // the player's minus one. Example: player in hangar 7 with entry 0 in hangar 6 gives a
            // ship; entry 0 in hangar 5 gives none. Hangar 1 never gets one.
            var shipOnAround = MainDataModel.PlayerShip.HangarNumber > 1
                && MainDataModel.ShipsOnAroundDock.Count > 0
                && MainDataModel.ShipsOnAroundDock[0] != null
                && MainDataModel.ShipsOnAroundDock[0].HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1;
            Ship newShip = shipOnAround ? MainDataModel.ShipsOnAroundDock[0] : null;
            ShipBasic newShipBasic = null;
            if (newShip != null)
            {
                // Copies only equipment, type, armor, owner name and ship name into a fresh Ship.
                var baseShip = new Ship
                {
                    UserShipEquipment = newShip.UserShipEquipment,
                    Type = newShip.Type,
                    Armor = newShip.Armor,
                    CharacterName = newShip.CharacterName,
                    Name = newShip.Name
                };

                // создаем Basic корабль.
                newShipBasic = new ShipBasic(baseShip, new Character
                {
                    InStation = MainDataModel.CurrentCharacter.InStation,
                    Name = MainDataModel.CurrentCharacter.Name,
                    CorporationName = MainDataModel.CurrentCharacter.CorporationName
                }, false, true);
            }
            // The left platform shows the number one below the player's and always two containers.
            // With no neighbour, the prefab lookup gets view type 0, but nothing is created
            // because the ShipBasic is null.
            MainObjectScript.LeftDockPlatform.SetShipForDockPlatform(
                MainDataModel.PlayerShip.HangarNumber - 1,
                newShipBasic,
                MainObjectScript.GetPrefabForShip(
                    shipOnAround ? StaticValues.GetViewType(MainDataModel.ShipsOnAroundDock[0].Type) : 0),
                2);
        }

        //Right
        if (this == MainObjectScript.RightDockPlatform)
        {
            // Mirrors the left side: it uses the last entry of ShipsOnAroundDock, needs that
            // entry's hangar to be the player's plus one, and is skipped at hangar 50 or above.
            var shipOnAround = MainDataModel.PlayerShip.HangarNumber < 50
                && MainDataModel.ShipsOnAroundDock.Count > 0
                && MainDataModel.ShipsOnAroundDock[MainDataModel.ShipsOnAroundDock.Count - 1] != null
                && MainDataModel.ShipsOnAroundDock[MainDataModel.ShipsOnAroundDock.Count - 1].HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1;
            Ship newShip = shipOnAround ? MainDataModel.ShipsOnAroundDock[MainDataModel.ShipsOnAroundDock.Count - 1] : null;
            ShipBasic newShipBasic = null;
            if (newShip != null)
            {
                var baseShip = new Ship
                {
                    UserShipEquipment = newShip.UserShipEquipment,
                    Type = newShip.Type,
                    Armor = newShip.Armor,
                    CharacterName = newShip.CharacterName,
                    Name = newShip.Name
                };

                // создаем Basic корабль.
                newShipBasic = new ShipBasic(baseShip, new Character
                {
                    InStation = MainDataModel.CurrentCharacter.InStation,
                    Name = MainDataModel.CurrentCharacter.Name,
                    CorporationName = MainDataModel.CurrentCharacter.CorporationName
                }, false, true);
            }
            // The right platform shows the number one above the player's and always one container.
            MainObjectScript.RightDockPlatform.SetShipForDockPlatform(
                MainDataModel.PlayerShip.HangarNumber + 1,
                newShipBasic,
                MainObjectScript.GetPrefabForShip(
                    shipOnAround ? StaticValues.GetViewType(MainDataModel.ShipsOnAroundDock[MainDataModel.ShipsOnAroundDock.Count - 1].Type) : 0),
                1);
        }

        if (this == MainObjectScript.YourDockPlatform)
        {
            // Side platforms hide at the ends of each group of ten. Hangar 11 hides the left one
            // (11 % 10 is 1), hangar 20 hides the right one (20 % 10 is 0), and hangar 0 hides
            // both.
            MainObjectScript.LeftDockPlatform.VisiblePlatform.SetActive(MainDataModel.PlayerShip.HangarNumber != 0
                    && MainDataModel.PlayerShip.HangarNumber % 10 != 1);
            MainObjectScript.RightDockPlatform.VisiblePlatform.SetActive(MainDataModel.PlayerShip.HangarNumber != 0
                    && MainDataModel.PlayerShip.HangarNumber % 10 != 0);
            // The player's ship is always built, and the container count follows the station
            // storage size, with anything above ten showing all ten.
            MainObjectScript.YourDockPlatform.SetShipForDockPlatform(
                MainDataModel.PlayerShip.HangarNumber,
                new ShipBasic(new Ship
                {
                    UserShipEquipment = MainDataModel.PlayerShip.UserShipEquipment,
                    Type = MainDataModel.PlayerShip.ShipType,
                    Armor = MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor,
                    CharacterName = MainDataModel.PlayerShip.CharacterName,
                    Name = MainDataModel.PlayerShip.ShipName
                }, new Character
                    {
                        InStation = MainDataModel.CurrentCharacter.InStation,
                        Name = MainDataModel.CurrentCharacter.Name,
                        CorporationName = MainDataModel.CurrentCharacter.CorporationName
                    }, false, true),
                MainObjectScript.GetPrefabForShip(MainDataModel.PlayerShip.ViewType),
                MainDataModel.CurrentStationStorage.Count);
        }
    }

    /// <summary>
    /// Any previous model is destroyed first, a new one is created only when shipBasic is not null,
    /// and the containers are refreshed in every case.
    /// </summary>
    private void SetShipForDockPlatform(int platformNumber, ShipBasic shipBasic, GameObject shipPrefab, int storageCount)
    {
        if (ShipObject != null)
        {
            Destroy(ShipObject);
        }
        if (shipBasic != null)
        {
            GameObject newShip = Instantiate(shipPrefab);
            newShip.transform.parent = ParentObjectForShip.transform;
            // Parents the model under ParentObjectForShip and places it 3 units back along local
            // z.
            newShip.transform.localPosition = new Vector3(0, 0, -3);
            ShipLogic shipLogic = newShip.GetComponent<ShipLogic>();
            shipLogic.ThisShip = shipBasic;
            ShipObject = newShip;
        }
        UpdateContainers(storageCount);
    }
}
