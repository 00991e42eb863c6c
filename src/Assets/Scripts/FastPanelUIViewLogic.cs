/*
 * Drives the five-button quick panel. Each frame it picks the station or space button set from the
 * game state and redraws icons, active colours and counters when NeedUpdate is set. It also
 * watches the login connection to show an offline marker and start reconnects, and refreshes a
 * server-time clock once a second. Button clicks and name-based calls all go through
 * OpenFastUIByFastUI, which clears the active entry in the shared static CurrentFastUIList, opens
 * the view and copies the resulting active flag back. Static helpers run ship functions chosen by
 * FunctionTypeEnum: targeting, docking, unselecting, and the overview, loot and logbook views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class FastPanelUIViewLogic : BaseUIViewLogic
{
    /// <summary>
    /// Scene buttons. OnEnable disables the component unless at least FastUICount entries are
    /// assigned, and Start wires only the first five.
    /// </summary>
    [SerializeField]
    private List<FastUIItem> _fastUIList;

    [SerializeField]
    private Image _onlineStatusImage;

    [SerializeField]
    private Text _timerText;

    /// <summary>
    /// Starts as Empty, so the first Update always applies a list when the game is on a station or
    /// in space.
    /// </summary>
    private TypeFastPanel _currentFastPanelType;

    /// <summary>
    /// Number of wired buttons and the valid index range for GetFastUI, 0 to 4.
    /// </summary>
    internal const int FastUICount = 5;

    private DateTime _currentTime;

    /// <summary>
    /// Starts true, so the online marker is first touched only once the client reports being
    /// offline.
    /// </summary>
    private bool _lastOnlineStatus = true;

    /// <summary>
    /// Time.time after which the clock text is next refreshed; refreshes are pauseTime seconds
    /// apart.
    /// </summary>
    private float nextTime;

    private float pauseTime = 1f;

    /// <summary>
    /// SetNotActiveStatusForFastUI resets this to false.
    /// </summary>
    internal static bool CancelButtonIsReady = false;

    /// <summary>
    /// Station and space sets both hold five entries, so each entry maps by position to one scene
    /// button.
    /// </summary>
    internal static List<FastUI> StationFastUI = new List<FastUI>
    {
        new FastUI { TypeUI = FastUIType.CharacterTabController },
        new FastUI { TypeUI = FastUIType.Market },
        new FastUI { TypeUI = FastUIType.ShipAndDock },
        new FastUI { TypeUI = FastUIType.Terminal },
        new FastUI { TypeUI = FastUIType.Chat }
    };

    internal static List<FastUI> SpaceFastUI = new List<FastUI>
    {
        new FastUI { TypeUI = FastUIType.CharacterTabController },
        new FastUI { TypeUI = FastUIType.Maps },
        new FastUI { TypeUI = FastUIType.ShipAndDock },
        new FastUI { TypeUI = FastUIType.Terminal },
        new FastUI { TypeUI = FastUIType.Chat }
    };

    internal static List<FastUI> AllFastUI = new List<FastUI>
    {
        new FastUI { TypeUI = FastUIType.FAQ },
        new FastUI { TypeUI = FastUIType.Maps },
        new FastUI { TypeUI = FastUIType.Equipment },
        new FastUI { TypeUI = FastUIType.Chat },
        new FastUI { TypeUI = FastUIType.Cargo },
        new FastUI { TypeUI = FastUIType.Skills },
        new FastUI { TypeUI = FastUIType.Character },
        new FastUI { TypeUI = FastUIType.Contacts },
        new FastUI { TypeUI = FastUIType.Settings },
        new FastUI { TypeUI = FastUIType.FAQ }
    };

    /// <summary>
    /// Holds a reference to StationFastUI or SpaceFastUI itself, so IsActive changes made through
    /// it stay on that list across switches. It is empty until Update sees a station or space game
    /// state.
    /// </summary>
    internal static List<FastUI> CurrentFastUIList = new List<FastUI>();

    private enum TypeFastPanel
    {
        Empty = 0,
        Station = 1,
        Space = 2
    }

    /// <summary>
    /// Disabling the component here stops Unity from calling Start and Update while these
    /// references are missing.
    /// </summary>
    private void OnEnable()
    {
        if (this._fastUIList == null || this._fastUIList.Count < FastUICount)
        {
            Debug.Log("_fastUIList is not set.");
            base.enabled = false;
        }
        if (!this._onlineStatusImage)
        {
            Debug.Log("_onlineStatusImage is not set.");
            base.enabled = false;
        }
    }

    /// <summary>
    /// Wires each button to OpenUI with a 1-based number, then runs Update once so the panel is
    /// drawn before the first frame.
    /// </summary>
    private void Start()
    {
        base.NeedUpdate = true;
        for (int i = 0; i < FastUICount; i++)
        {
            // Copied into a per-iteration local so each closure captures its own value; button 0
            // opens entry 1.
            int fastUIIndex = i + 1;
            this._fastUIList[i].Button.onClick.AddListener(delegate
            {
                this.OpenUI(fastUIIndex);
            });
        }
        this.Update();
    }

    private void Update()
    {
        // Switches lists only when the game state no longer matches the applied list; any other
        // game state leaves the list and type as they are.
        if ((MainController.GameState == GameStateEnum.GameOnSpace && this._currentFastPanelType != TypeFastPanel.Space) || (MainController.GameState == GameStateEnum.GameOnStation && this._currentFastPanelType != TypeFastPanel.Station))
        {
            if (MainController.GameState == GameStateEnum.GameOnSpace)
            {
                CurrentFastUIList = FastPanelUIViewLogic.SpaceFastUI;
                this._currentFastPanelType = TypeFastPanel.Space;
                base.NeedUpdate = true;
            }
            else
            {
                CurrentFastUIList = FastPanelUIViewLogic.StationFastUI;
                this._currentFastPanelType = TypeFastPanel.Station;
                base.NeedUpdate = true;
            }
        }
        // Position i in the list drives scene button i. GetFastUI returns null past index 4, so
        // the list must not be longer than FastUICount.
        if (base.NeedUpdate)
        {
            base.NeedUpdate = false;
            int i = 0;
            bool isVisible = true;
            foreach (FastUI item in CurrentFastUIList)
            {
                FastUIType typeUI = item.TypeUI;
                FastUIItem fastUI = this.GetFastUI(i);
                FastPanelUIViewLogic.SetIconByFastUIType(typeUI, fastUI.Icon);
                fastUI.SetColorForIcon(item.IsActive);
                FastPanelUIViewLogic.SetCountParametersForFastUI(typeUI, fastUI);
                fastUI.gameObject.SetActive(isVisible);
                i++;
            }
        }
        // Acts only on a change of the online flag. The image is shown only while offline, and it
        // is then red.
        if (this._lastOnlineStatus != MainController.LoginClient.CurrentOnlineStatus)
        {
            this._lastOnlineStatus = MainController.LoginClient.CurrentOnlineStatus;
            this._onlineStatusImage.gameObject.SetActive(!this._lastOnlineStatus);
            this._onlineStatusImage.color = (this._lastOnlineStatus ? Color.green : Color.red);
            // On going offline a reconnect starts at once, unless one is already running or the
            // client is waiting for a new instance connection.
            if (!this._lastOnlineStatus && !netAPP.LoginServerClient.Reconnecting && !netAPP.LoginServerClient.IsWaitingForNewInstanceConnect)
            {
                Debug.LogError("new recconect2");
                netAPP.LoginServerClient.Reconnect();
            }
        }
        // While offline this retries every frame once TimeForNextReconnect has passed, with the
        // same guards as above.
        if (!this._lastOnlineStatus && !netAPP.LoginServerClient.Reconnecting && netAPP.LoginServerClient.TimeForNextReconnect < DateTime.Now && !netAPP.LoginServerClient.IsWaitingForNewInstanceConnect)
        {
            Debug.LogError("new recconect1");
            netAPP.LoginServerClient.Reconnect();
        }
        // With pauseTime 1, a refresh at Time.time 10.2 schedules the next one for after 11.2.
        if (Time.time > this.nextTime)
        {
            this.nextTime = Time.time + this.pauseTime;
            // Local now is converted to server time through the data source, then formatted as a
            // 24-hour clock.
            this._currentTime = SqlAdapter.DataSource.Source.GetServerTime(DateTime.Now);
            this._timerText.text = this._currentTime.ToString("HH:mm:ss");
        }
    }

    /// <summary>
    /// Loads the sprite named after the enum member, for example Chat, from the fast-icon set into
    /// the image.
    /// </summary>
    internal static void SetIconByFastUIType(FastUIType fastUIType, Image icon)
    {
        SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, fastUIType.ToString(), icon);
    }

    /// <summary>
    /// Performs the same load as SetIconByFastUIType.
    /// </summary>
    internal static void SetFastUIIcon(FastUIType fastUIType, Image iconImage)
    {
        SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, fastUIType.ToString(), iconImage);
    }

    /// <summary>
    /// Returns the scene button at a 0-based index. Outside 0 to 4 it logs and returns null.
    /// </summary>
    private FastUIItem GetFastUI(int index)
    {
        if (index >= 0 && index < FastUICount)
        {
            return this._fastUIList[index];
        }
        Debug.Log("Ошибка.");
        return null;
    }

    /// <summary>
    /// Space maps to InSpaceView and station to StationOnlyDockView; any other state logs and
    /// returns null.
    /// </summary>
    private BaseUIViewLogic GetCurrentUIByGameState()
    {
        if (MainController.GameState == GameStateEnum.GameOnSpace)
        {
            return ViewGlobalController.InSpaceView;
        }
        if (MainController.GameState == GameStateEnum.GameOnStation)
        {
            return ViewGlobalController.StationOnlyDockView;
        }
        Debug.LogError("UI for close");
        return null;
    }

    private void OpenFastUI(FastUI fastUI)
    {
        FastPanelUIViewLogic.OpenFastUIByFastUI(fastUI);
    }

    /// <summary>
    /// UINumber is 1-based from the Start wiring, so button number 3 opens CurrentFastUIList[2].
    /// The stored list entry itself is passed on.
    /// </summary>
    public void OpenUI(int UINumber)
    {
        FastPanelUIViewLogic.OpenFastUIByFastUI(CurrentFastUIList[UINumber - 1]);
    }

    /// <summary>
    /// The two menu names are handled before parsing. Other names are parsed ignoring case, and an
    /// unknown name makes Enum.Parse throw, which is caught and logged.
    /// </summary>
    public void OpenUIByName(string UIName)
    {
        if (UIName == FastUIType.CloseMenu.ToString())
        {
            ViewGlobalController.MenuPanelView.SetActive(false);
            return;
        }
        if (UIName == FastUIType.OpenMenu.ToString())
        {
            // Here OpenMenu also marks the menu view for redraw; OpenFastUIByName does not.
            ViewGlobalController.MenuPanelView.NeedUpdate = true;
            ViewGlobalController.MenuPanelView.SetActive(true);
            return;
        }
        try
        {
            // A fresh object, not a list entry. OpenFastUIByFastUI then copies its IsActive onto
            // the list entry of the same type.
            FastUI fastUI = new FastUI
            {
                TypeUI = (FastUIType)Enum.Parse(typeof(FastUIType), UIName, true)
            };
            FastPanelUIViewLogic.OpenFastUIByFastUI(fastUI);
        }
        catch
        {
            Debug.LogError("FastUI имя неверное. " + UIName);
        }
    }

    /// <summary>
    /// Closes the current view before starting the exit warp.
    /// </summary>
    public void Quit()
    {
        ViewGlobalController.CloseCurrentUI(ViewGlobalController.CurrentView.gameObject);
        MainObjectScript.WarpForExit();
    }

    /// <summary>
    /// Clears the previously active list entry, substitutes an Empty entry for null, and opens the
    /// view. It then copies IsActive from the passed object onto the list entry of the same type
    /// and asks the panel to redraw. A type missing from the current list, such as Settings, leaves
    /// no list entry active.
    /// </summary>
    internal static void OpenFastUIByFastUI(FastUI fastUI)
    {
        FastUI existFastUI = FastPanelUIViewLogic.CurrentFastUIList.FirstOrDefault((FastUI item) => item.IsActive);
        if (existFastUI != null)
        {
            existFastUI.IsActive = false;
        }
        if (fastUI == null)
        {
            fastUI = new FastUI
            {
                IsActive = false,
                IsVisible = false,
                TypeUI = FastUIType.Empty
            };
        }
        // fastUI.IsActive is read only after this call, so the flag state this call leaves on it
        // is what the panel shows.
        ViewGlobalController.OpenUIByIndex(fastUI);
        existFastUI = FastPanelUIViewLogic.CurrentFastUIList.FirstOrDefault((FastUI item) => item.TypeUI == fastUI.TypeUI);
        if (existFastUI != null)
        {
            existFastUI.IsActive = fastUI.IsActive;
        }
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// A static counterpart of OpenUIByName with the same parsing and logging.
    /// </summary>
    internal static void OpenFastUIByName(string fastUIName)
    {
        if (fastUIName == FastUIType.CloseMenu.ToString())
        {
            ViewGlobalController.MenuPanelView.SetActive(false);
            return;
        }
        if (fastUIName == FastUIType.OpenMenu.ToString())
        {
            ViewGlobalController.MenuPanelView.SetActive(true);
            return;
        }
        try
        {
            FastUI fastUI = new FastUI
            {
                TypeUI = (FastUIType)Enum.Parse(typeof(FastUIType), fastUIName, true)
            };
            FastPanelUIViewLogic.OpenFastUIByFastUI(fastUI);
        }
        catch
        {
            Debug.LogError("FastUI имя неверное. " + fastUIName);
        }
    }

    /// <summary>
    /// Dispatches a ship function; buttonIndex is used only by Target. Loot and the terminal test
    /// case also redraw the function panel, and unknown types are logged.
    /// </summary>
    internal static void StartFunctionByType(FunctionTypeEnum functionType, int buttonIndex)
    {
        switch (functionType)
        {
            case FunctionTypeEnum.Unselect:
                FastPanelUIViewLogic.UnselectFunction();
                return;
            case FunctionTypeEnum.Target:
                FastPanelUIViewLogic.SetTargetFunction(buttonIndex);
                return;
            case FunctionTypeEnum.Dock:
                FastPanelUIViewLogic.DockFunction();
                return;
            case FunctionTypeEnum.Loot:
                FastPanelUIViewLogic.OpenLootFunction();
                ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                return;
            case FunctionTypeEnum.OpenOverview:
                FastPanelUIViewLogic.OpenOverviewFunction();
                return;
            case FunctionTypeEnum.ConnectWithTerminal_TEst:
                // Sends ModuleOn with a default-constructed ShipEquipment.
                MainController.AppServerClient.send(CommandEnum.ModuleOn, new ShipEquipment());
                ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                return;
            default:
                Debug.LogError("Function not set. " + functionType);
                return;
        }
    }

    /// <summary>
    /// Toggles a target. It builds a Target describing the selected object, then removes the
    /// matching existing target, or adds a new one when the Target function is available.
    /// </summary>
    private static void SetTargetFunction(int buttonIndex)
    {
        Target target = null;
        if (MainPlayerController.CurrentSelectedSpaceObject is ShipLogic)
        {
            ShipLogic currentSelectedShip = (ShipLogic)MainPlayerController.CurrentSelectedSpaceObject;
            if (currentSelectedShip.ThisShip.IsBot)
            {
                // Ships are identified by character and ship names with object id 0; bots become
                // MobShip, others PlayerShip.
                target = new Target(SpaceObjectType.MobShip, currentSelectedShip.ThisShip.CharacterName, currentSelectedShip.ThisShip.ShipName, string.Empty, 0);
            }
            else
            {
                target = new Target(SpaceObjectType.PlayerShip, currentSelectedShip.ThisShip.CharacterName, currentSelectedShip.ThisShip.ShipName, string.Empty, 0);
            }
            target.ViewType = currentSelectedShip.ThisShip.ViewType;
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is WreckLogic)
        {
            WreckLogic selectedWreck = (WreckLogic)MainPlayerController.CurrentSelectedSpaceObject;
            // Wrecks, containers and asteroids are identified by object id with empty names.
            target = new Target(SpaceObjectType.Wreck, string.Empty, string.Empty, string.Empty, selectedWreck.ThisObject.Id);
            target.ViewType = ((Wreck)selectedWreck.ThisObject).ViewType;
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is ContainerLogic)
        {
            ContainerLogic selectedContainer = (ContainerLogic)MainPlayerController.CurrentSelectedSpaceObject;
            target = new Target(SpaceObjectType.Container, string.Empty, string.Empty, string.Empty, selectedContainer.ThisObject.Id);
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is AsteroidLogic)
        {
            AsteroidLogic selectedAsteroid = (AsteroidLogic)MainPlayerController.CurrentSelectedSpaceObject;
            target = new Target(SpaceObjectType.Asteroid, string.Empty, string.Empty, string.Empty, selectedAsteroid.ThisObject.Id);
            // The sign marks a piece of an asteroid: ViewType 3 becomes -3 when IsPartOfAsteroid
            // is set, and stays 3 otherwise.
            target.ViewType = ((Asteroid)selectedAsteroid.ThisObject).ViewType * ((!((Asteroid)selectedAsteroid.ThisObject).IsPartOfAsteroid) ? 1 : (-1));
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is StationLogic)
        {
            StationLogic selectedStation = (StationLogic)MainPlayerController.CurrentSelectedSpaceObject;
            // Stations are identified by station name, given as the fourth argument.
            target = new Target(SpaceObjectType.Station, string.Empty, string.Empty, selectedStation.ThisStation.StationName, 0);
        }
        Target existTarget = MainDataModel.PlayerTargets.FirstOrDefault((Target item) => TargetUI.IsThisTarget(item, target));
        if (existTarget != null)
        {
            // Equipment aimed at this target is released: its target is cleared and it is switched
            // off.
            List<ShipEquipment> slots = FunctionOfShipButtonUI.EquipmentForActive.Where((ShipEquipment item) => TargetUI.IsThisTarget(item.Target, target)).ToList();
            Debug.LogError("НЕ ОШИБКА. отладка.     slots != null : " + (slots != null));
            if (slots != null)
            {
                foreach (ShipEquipment slot in slots)
                {
                    slot.Target = null;
                    slot.IsActiveNow = false;
                }
            }
            // Remaining targets are renumbered 1..n, so removing target 2 from 1, 2, 3 turns the
            // old 3 into 2.
            MainDataModel.PlayerTargets.Remove(existTarget);
            for (int i = 0; i < MainDataModel.PlayerTargets.Count; i++)
            {
                MainDataModel.PlayerTargets[i].TargetNumber = i + 1;
            }
            // existTarget keeps its old number, so TargetOff and NeedUpdateTargetNumber carry the
            // removed slot's number.
            MainController.AppServerClient.send(CommandEnum.TargetOff, existTarget);
            TargetUI.NeedUpdateTargetNumber = existTarget.TargetNumber;
            existTarget = null;
            TargetUI.NeedUpdateTarget = true;
            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        }
        else if (FunctionOfShipButtonUI.FunctionIsAvailable(FunctionTypeEnum.Target))
        {
            // A new target is numbered after the existing ones and starts in the Analysis state.
            int targetNumber = MainDataModel.PlayerTargets.Count + 1;
            existTarget = new Target
            {
                CharacterName = target.CharacterName,
                ShipName = target.ShipName,
                TargetType = target.TargetType,
                TargetState = TargetState.Analysis,
                ViewType = target.ViewType,
                TargetNumber = targetNumber,
                ObjectId = target.ObjectId
            };
            MainDataModel.PlayerTargets.Add(existTarget);
            TargetUI.NeedUpdateTargetNumber = existTarget.TargetNumber;
            TargetUI.NeedUpdateTarget = true;
            MainController.AppServerClient.send(CommandEnum.TargetOn, existTarget);
        }
    }

    /// <summary>
    /// Docks only within distance 1.07 of the current station, as tested by CheckPointOnCircle.
    /// Otherwise it queues an alert and redraws the function panel.
    /// </summary>
    private static void DockFunction()
    {
        if (MainDataModel.CurrentStation != null && MathHelper.CheckPointOnCircle(MainDataModel.CurrentStation.X, MainDataModel.CurrentStation.Y, MainDataModel.PlayerShip.CurrentX, MainDataModel.PlayerShip.CurrentY, 1.07))
        {
            // The ship is set to wait and the loading view is opened in Docking mode before the
            // Dock request goes out; the selection is cleared afterwards.
            MainDataModel.PlayerShip.ShipScriptState = ShipScriptStateEnum.WaitingAnswerFromServer;
            ViewGlobalController.LoadingView.NeedUpdate = true;
            ((LoadingUI)ViewGlobalController.LoadingView).Type = LoadingUI.LoadingType.Docking;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.LoadingView);
            ((LoadingUI)ViewGlobalController.LoadingView).LoadingState = 1;
            MainController.AppServerClient.send(CommandEnum.Dock, MainDataModel.CurrentCharacter.Name);
            MainPlayerController.CurrentSelectedSpaceObject = null;
        }
        else
        {
            MainController.AlertList.Add(new AlertData
            {
                Title = "Ошибка стыковки",
                Text = "Необходимо находиться в стыковочной зоне"
            });
            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        }
    }

    /// <summary>
    /// Clears the selection, resets the selected target number to 0, redraws both panels and clears
    /// the pointers.
    /// </summary>
    private static void UnselectFunction()
    {
        MainPlayerController.CurrentSelectedSpaceObject = null;
        TargetUI.CurrentSelectedTargetNumber = 0;
        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        TargetUI.NeedUpdateTarget = true;
        TargetPointersController.UpdatePointers(null);
    }

    /// <summary>
    /// Reuses the current list's Overview entry if there is one, otherwise a temporary entry.
    /// Unlike OpenFastUIByFastUI, it does not copy IsActive back.
    /// </summary>
    private static void OpenOverviewFunction()
    {
        FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
        FastUI newFastUI = new FastUI
        {
            TypeUI = FastUIType.Overview
        };
        FastUI fastUI = FastPanelUIViewLogic.CurrentFastUIList.FirstOrDefault((FastUI item) => item.TypeUI == newFastUI.TypeUI);
        if (fastUI != null)
        {
            newFastUI = fastUI;
        }
        ViewGlobalController.OpenUIByIndex(newFastUI);
        ViewGlobalController.FastPanelView.SetActive(true);
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// For a wreck or container that NotOtherOwner accepts: out of range it only shows the loot
    /// radius; in range it opens the matching view and requests the contents by object id. Other
    /// selections do nothing.
    /// </summary>
    private static void OpenLootFunction()
    {
        if (MainPlayerController.CurrentSelectedSpaceObject is WreckLogic)
        {
            BaseInstanceSpaceObject baseInstanceSpaceObject = ((WreckLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject;
            if (baseInstanceSpaceObject != null && ((DraggableLoot)baseInstanceSpaceObject).NotOtherOwner(MainDataModel.PlayerShip.CharacterName, MainDataModel.PlayerShip.ShipName))
            {
                if (!((DraggableLoot)baseInstanceSpaceObject).RangeIsAvailableForLoot(MainDataModel.PlayerShip.CurrentX, MainDataModel.PlayerShip.CurrentY))
                {
                    MainPlayerController.ViewLootRadius = true;
                    return;
                }
                FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
                FastUI newFastUI = new FastUI
                {
                    TypeUI = FastUIType.Wreck
                };
                FastUI fastUI = FastPanelUIViewLogic.CurrentFastUIList.FirstOrDefault((FastUI item) => item.TypeUI == newFastUI.TypeUI);
                if (fastUI != null)
                {
                    newFastUI = fastUI;
                }
                ViewGlobalController.OpenUIByIndex(newFastUI);
                ViewGlobalController.FastPanelView.SetActive(true);
                ViewGlobalController.FastPanelView.NeedUpdate = true;
                // The object is read again from the current selection before its id is sent.
                baseInstanceSpaceObject = ((WreckLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject;
                MainController.AppServerClient.send(CommandEnum.GetWreckForLoot, baseInstanceSpaceObject.Id);
            }
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is ContainerLogic)
        {
            BaseInstanceSpaceObject containerObject = ((ContainerLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject;
            if (containerObject != null && ((DraggableLoot)containerObject).NotOtherOwner(MainDataModel.PlayerShip.CharacterName, MainDataModel.PlayerShip.ShipName))
            {
                if (!((DraggableLoot)containerObject).RangeIsAvailableForLoot(MainDataModel.PlayerShip.CurrentX, MainDataModel.PlayerShip.CurrentY))
                {
                    MainPlayerController.ViewLootRadius = true;
                    return;
                }
                FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
                FastUI newContainerFastUI = new FastUI
                {
                    TypeUI = FastUIType.Container
                };
                FastUI containerFastUI = FastPanelUIViewLogic.CurrentFastUIList.FirstOrDefault((FastUI item) => item.TypeUI == newContainerFastUI.TypeUI);
                if (containerFastUI != null)
                {
                    newContainerFastUI = containerFastUI;
                }
                ViewGlobalController.OpenUIByIndex(newContainerFastUI);
                ViewGlobalController.FastPanelView.SetActive(true);
                ViewGlobalController.FastPanelView.NeedUpdate = true;
                containerObject = ((ContainerLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject;
                MainController.AppServerClient.send(CommandEnum.GetContainerForLoot, containerObject.Id);
            }
        }
    }

    /// <summary>
    /// Opens the Logbook view in the same way OpenOverviewFunction opens Overview.
    /// </summary>
    internal static void OpenMissionLogFunction(string agentName)
    {
        FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
        FastUI newFastUI = new FastUI
        {
            TypeUI = FastUIType.Logbook
        };
        FastUI fastUI = FastPanelUIViewLogic.CurrentFastUIList.FirstOrDefault((FastUI item) => item.TypeUI == newFastUI.TypeUI);
        if (fastUI != null)
        {
            newFastUI = fastUI;
        }
        ViewGlobalController.OpenUIByIndex(newFastUI);
        ViewGlobalController.FastPanelView.SetActive(true);
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// Clears only the first active entry found, then resets CancelButtonIsReady.
    /// </summary>
    internal static void SetNotActiveStatusForFastUI()
    {
        FastUI fastUI = FastPanelUIViewLogic.CurrentFastUIList.FirstOrDefault((FastUI item) => item.IsActive);
        if (fastUI != null)
        {
            fastUI.IsActive = false;
        }
        FastPanelUIViewLogic.CancelButtonIsReady = false;
    }

    /// <summary>
    /// A 4-point route shows 3 on Maps. Contacts sets the contact count, plus agents on the station
    /// in counter slot 2, and Chat shows new messages. Other types set no counter here.
    /// </summary>
    internal static void SetCountParametersForFastUI(FastUIType fastUIType, FastUIItem fastUIObject)
    {
        switch (fastUIType)
        {
            case FastUIType.Maps:
                fastUIObject.SetNewCount(MainController.Route.Count - 1);
                break;
            case FastUIType.Contacts:
                fastUIObject.SetNewCount(MainDataModel.Contacts.Count);
                fastUIObject.SetNewCount(MainDataModel.AgentsOnStation.Count, 2);
                break;
            case FastUIType.Chat:
                fastUIObject.SetNewCount(((ChatUIViewLogic)ViewGlobalController.ChatView).CountOfNewMessages);
                break;
        }
    }
}
