/*
 * Runs the in-space HUD for the player's ship. Each frame it reacts to flags that other code sets
 * (NeedUpdate, NeedBarsUpdate, NeedOpenScanner) instead of redrawing everything. OnEnable checks
 * the serialized references, and Start numbers the target slots and publishes them through the
 * static TargetUIList. Update switches views on game-state transitions, shows or hides panels by
 * warp, jump and self-destruct state, refreshes the four ship bars, deselects a destroyed ship,
 * and on a timer rewrites the station button's distance text. SelectStationPanel is a button
 * handler that selects the station object and flags the related views to refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SqlAdapter;

class InSpaceUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private ProgressBar PlayerShipArmorProgressBar;

    [SerializeField]
    private ProgressBar PlayerShipShieldProgressBar;

    [SerializeField]
    private ProgressBar PlayerShipEnergyProgressBar;

    [SerializeField]
    private ProgressBar PlayerShipFuelProgressBar;

    [SerializeField]
    private GameObject InSpaceUI;

    [SerializeField]
    private GameObject _dockingUI;

    [SerializeField]
    private GameObject _selfDestructUI;

    [SerializeField]
    private GameObject _lifeSavingUI;

    [SerializeField]
    private GameObject _stationPanelUI;

    /// <summary>
    /// Must hold at least StaticValues.MaxTargetCount entries, or OnEnable disables the component.
    /// </summary>
    [SerializeField]
    internal List<TargetUI> _targetUIList;

    [SerializeField]
    private FunctionOfShipPanelUI _functionPanelUI;

    [SerializeField]
    private Button _scalePlusButton;

    [SerializeField]
    private Button _scaleMinusButton;

    // others
    private Text _stationButtonText;
    /// <summary>
    /// Starts at -1 until the first distance is computed; afterwards it holds the distance
    /// multiplied by 100 and truncated.
    /// </summary>
    int _rangeToStation = -1;

    // static others

    internal static List<TargetUI> TargetUIList = new List<TargetUI>();

    /// <summary>
    /// Set true by SelectStationPanel and cleared when a selected ship's armor reaches zero.
    /// </summary>
    internal static bool ObjectIsSelected = false;

    /// <summary>
    /// Reassigned on each refresh pass and only ever set to a ship that is not the current player.
    /// </summary>
    internal static ShipLogic SelectedShip;
    /// <summary>
    /// Cleared on each refresh pass; nothing in this class assigns it any other value.
    /// </summary>
    internal static StationLogic SelectedStation;
    /// <summary>
    /// Starts true so the bars are drawn once a player ship exists; setting it true again requests
    /// one more redraw.
    /// </summary>
    internal static bool NeedBarsUpdate = true;

    /// <summary>
    /// Every check runs even after a failure, so each missing reference is logged in one pass
    /// before the component ends up disabled.
    /// </summary>
    void OnEnable()
    {
        if (!PlayerShipArmorProgressBar)
        {
            Debug.Log("PlayerShipArmorProgressBar is not set.");
            enabled = false;
        }

        if (!PlayerShipShieldProgressBar)
        {
            Debug.Log("PlayerShipShieldProgressBar is not set.");
            enabled = false;
        }

        if (!PlayerShipEnergyProgressBar)
        {
            Debug.Log("PlayerShipEnergyProgressBar is not set.");
            enabled = false;
        }

        if (!PlayerShipFuelProgressBar)
        {
            Debug.Log("PlayerShipFuelProgressBar is not set.");
            enabled = false;
        }

        if (!_dockingUI)
        {
            Debug.Log("_dockingUI is not set.");
            enabled = false;
        }

        if (!InSpaceUI)
        {
            Debug.Log("InSpaceUI is not set.");
            enabled = false;
        }


        if (!_selfDestructUI)
        {
            Debug.Log("_selfDestructUI is not set.");
            enabled = false;
        }

        if (!_lifeSavingUI)
        {
            Debug.Log("_lifeSavingUI is not set.");
            enabled = false;
        }


        if (!_stationPanelUI)
        {
            Debug.Log("_stationPanelUI is not set.");
            enabled = false;
        }
        else
        {
            // Caches the first Text under the station panel for the distance label; if there is
            // none, the label update in Update is skipped.
            _stationButtonText = _stationPanelUI.GetComponentInChildren<Text>();
        }

        // A list shorter than MaxTargetCount is treated the same as a missing one.
        if (_targetUIList == null || _targetUIList.Count < SqlAdapter.StaticValues.MaxTargetCount)
        {
            Debug.Log("_targetUIList is not set.");
            enabled = false;
        }

        if (_functionPanelUI == null)
        {
            Debug.Log("_functionPanelUI is not set.");
            enabled = false;
        }

        if (!_scalePlusButton)
        {
            Debug.Log("_scalePlusButton is not set.");
            enabled = false;
        }

        if (!_scaleMinusButton)
        {
            Debug.Log("_scaleMinusButton is not set.");
            enabled = false;
        }
    }

    void Start()
    {
        for (int i = 0; i < _targetUIList.Count; i++)
        {
            // Slot numbers are 1-based: index 0 becomes target 1.
            _targetUIList[i].CurrentTargetNumber = i + 1;
        }

        TargetUIList = _targetUIList;
    }
    float _nextTimeUIUpdateRangeToStation;
    internal bool NeedOpenScanner = false;

    void Update()
    {

        if (NeedUpdate)
        {
            NeedUpdate = false;

            // Zeroing the timer makes the distance block below run in this same frame.
            _nextTimeUIUpdateRangeToStation = 0;



            // Switching the state to GameOnStation before changing view ensures the dock view
            // opens only once for this transition.
            if (MainController.GameState == GameStateEnum.GameFromSpaceToStation)
            {
                MainController.GameState = GameStateEnum.GameOnStation;
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.StationOnlyDockView);
            }

            if (NeedOpenScanner)
            {
                // One-shot request, cleared so the scanner opens only once.
                NeedOpenScanner = false;
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.ScannerView);
            }

            // Both selections are cleared first, so SelectedShip stays null unless the check below
            // matches.
            SelectedShip = null;
            SelectedStation = null;

            if (MainPlayerController.CurrentSelectedSpaceObject &&
                MainPlayerController.CurrentSelectedSpaceObject is ShipLogic &&
                !((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.IsCurrentPlayer)
            {
                SelectedShip = (ShipLogic)MainPlayerController.CurrentSelectedSpaceObject;
            }

            // While docked, panel visibility is left as it was.
            if (!MainDataModel.PlayerShip.InStation)
            {
                InSpaceUI.gameObject.SetActive(
                    MainDataModel.PlayerShip.Move.WarpingState == WarpingState.NoWarp &&
                    !MainDataModel.JumpRotate &&
                    MainController.GameState != GameStateEnum.SelfDestruct);

                // Uses the same conditions as InSpaceUI and is additionally hidden during
                // LifeSavingOnSpace.
                ViewGlobalController.FastPanelView.gameObject.SetActive(
                    MainDataModel.PlayerShip.Move.WarpingState == WarpingState.NoWarp &&
                    !MainDataModel.JumpRotate &&
                    MainController.GameState != GameStateEnum.SelfDestruct &&
                    MainController.GameState != GameStateEnum.LifeSavingOnSpace);

                _selfDestructUI.gameObject.SetActive(
                    MainController.GameState == GameStateEnum.SelfDestruct);

                _lifeSavingUI.gameObject.SetActive(
                    MainController.GameState == GameStateEnum.LifeSavingOnSpace ||
                    MainController.GameState == GameStateEnum.SelfDestructFade);

                // Reads InSpaceUI.activeSelf, which was just set above, so this line must come
                // after that one.
                _stationPanelUI.gameObject.SetActive(
                    InSpaceUI.activeSelf && MainDataModel.CurrentStation != null);
            }
        }

        // If PlayerShip is still null, the flag stays true and the redraw is retried on the next
        // frame.
        if (MainDataModel.PlayerShip != null && NeedBarsUpdate)
        {
            NeedBarsUpdate = false;

            int maxShield = SqlAdapter.StaticValues.GetMaxShield(MainDataModel.PlayerShip.UserShipEquipment);
            int maxEnergy = SqlAdapter.StaticValues.GetMaxEnergy(MainDataModel.PlayerShip.UserShipEquipment);
            int maxFuel = SqlAdapter.StaticValues.GetMaxFuel(MainDataModel.PlayerShip.UserShipEquipment);
            int maxArmor = SqlAdapter.StaticValues.GetMaxArmor(MainDataModel.PlayerShip.ShipType, MainDataModel.PlayerShip.UserShipEquipment);

            // During LifeSavingOnSpace and SelfDestructFade the bar values are not updated and all
            // four bars are hidden.
            bool EnableBars = MainController.GameState != GameStateEnum.LifeSavingOnSpace && MainController.GameState != GameStateEnum.SelfDestructFade;

            if (EnableBars)
            {
                PlayerShipArmorProgressBar.SetNewValue(
                maxArmor,
                MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor,
                false);
                PlayerShipShieldProgressBar.SetNewValue(
                maxShield,
                MainDataModel.PlayerShip.ShipCurrentValues.CurrentShield,
                false);
                PlayerShipEnergyProgressBar.SetNewValue(
                maxEnergy,
                MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy,
                false);
                PlayerShipFuelProgressBar.SetNewValue(
                maxFuel,
                MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel,
                false);
            }

            PlayerShipArmorProgressBar.gameObject.SetActive(EnableBars);

            // The shield bar is also hidden when the equipment gives a maximum shield of 0.
            PlayerShipShieldProgressBar.gameObject.SetActive(maxShield > 0 && EnableBars);

            PlayerShipEnergyProgressBar.gameObject.SetActive(EnableBars);

            PlayerShipFuelProgressBar.gameObject.SetActive(EnableBars);
        }

        // Checked every frame. A selected foreign ship with armor at or below 0 is deselected, and
        // NeedUpdate makes the next refresh pass clear SelectedShip. SelectedShip is only set on
        // refresh passes, so this check needs at least one pass after the selection.
        if (MainPlayerController.CurrentSelectedSpaceObject &&
                MainPlayerController.CurrentSelectedSpaceObject is ShipLogic &&
                !((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.IsCurrentPlayer &&
                SelectedShip &&
                SelectedShip.ThisShip.ShipCurrentValues.CurrentArmor <= 0)
        {
            ObjectIsSelected = false;
            MainPlayerController.CurrentSelectedSpaceObject = null;
            NeedUpdate = true;
        }

        if (Time.time >= _nextTimeUIUpdateRangeToStation)
        {
            // Throttles the distance text to one update per
            // MainController.TimeToNextUIUpdateRangeToStation interval.
            _nextTimeUIUpdateRangeToStation = Time.time + MainController.TimeToNextUIUpdateRangeToStation;

            if (MainDataModel.PlayerShip != null)
            {
                // The station panel's visibility is also re-evaluated on every timer tick, not
                // only on refresh passes.
                _stationPanelUI.gameObject.SetActive(
                        InSpaceUI.activeSelf && MainDataModel.CurrentStation != null);

                if (_stationPanelUI.activeSelf && _stationButtonText != null)
                {
                    // The distance is scaled by 100 and truncated: a distance of 12.345 gives
                    // 1234, shown as "1234 m".
                    _rangeToStation = (int)(100 * MathHelper.GetDistanceBetweenTwoPoints(
                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x,
                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                        MainDataModel.CurrentStation.X,
                        MainDataModel.CurrentStation.Y));

                    _stationButtonText.text = "Select Station\n" + _rangeToStation + " m";
                }
            }
        }
    }


    /// <summary>
    /// Button handler. It does nothing when there is no current station or no BasicSpaceObject is
    /// found.
    /// </summary>
    public void SelectStationPanel()
    {
        if (MainDataModel.CurrentStation != null)
        {
            // Takes the first BasicSpaceObject found under GlobalInstanceObjects; it is not looked
            // up from CurrentStation itself.
            var station = MainObjectScript.GlobalInstanceObjects.GetComponentInChildren<BasicSpaceObject>();

            if (station != null)
            {
                MainPlayerController.CurrentSelectedSpaceObject = station;
                ObjectIsSelected = true;

                // Flags the function panel and the target UI to refresh on their next pass, then
                // updates the pointers to the new selection.
                ViewGlobalController.FunctionPanelView.NeedUpdate = true;

                TargetUI.NeedUpdateTarget = true;

                TargetPointersController.UpdatePointers(station);
            }
        }
    }
}
