/*
 * Drives one numbered slot in the player's target list: it pulls the slot's Target out of
 * MainDataModel.PlayerTargets when a static request names this slot, resolves it to a live ship or
 * loot object, and then each frame recomputes range, the lock-on fade and shield/armor bars. The
 * static fields are shared by every slot. A pending refresh is one flag plus a slot number, and
 * one selected-slot number decides which slot shows the rotating frame. Visibility changes go
 * through SetActive, which also reloads icon and name text. TargetClick makes this slot the
 * selected one and points the player controller at the matching scene object.
 */
using SqlAdapter;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class TargetUI : MonoBehaviour  {
    #region variables
    [SerializeField]
    internal ProgressBar ShieldProgressBar;
    [SerializeField]
    internal ProgressBar ArmorProgressBar;
    [SerializeField]
    internal Image TargetImage;
    [SerializeField]
    internal Image FrameImage;
    [SerializeField]
    internal Text NameText;
    [SerializeField]
    internal Text RangeText;
    [SerializeField]
    internal Image FadeImage;
    [SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Text _targetNumberText;

    /// <summary>
    /// Shared by all TargetUI instances, so only one slot at a time counts as selected and shows
    /// FrameImage.
    /// </summary>
    internal static int CurrentSelectedTargetNumber;
    /// <summary>
    /// Together with NeedUpdateTarget this is a single pending request for all slots; only the slot
    /// whose CurrentTargetNumber equals it consumes and clears it.
    /// </summary>
    internal static int NeedUpdateTargetNumber;
    internal static bool NeedUpdateTarget;
    /// <summary>
    /// Slot numbers are 1-based: Update reads PlayerTargets[CurrentTargetNumber - 1].
    /// </summary>
    internal int CurrentTargetNumber;
    internal Target Target;
    /// <summary>
    /// Range -1 marks "no target"; otherwise it holds the last computed range in the units shown as
    /// " m".
    /// </summary>
    internal int Range = -1;
    /// <summary>
    /// NeedIsUpdate requests a visibility pass at the end of Update, and NeedSetActive says whether
    /// that pass should show or hide the slot.
    /// </summary>
    internal bool NeedIsUpdate;
    internal bool NeedSetActive;

    private ShipBasic _targetShip;
    private DraggableLoot _lootObject;
    #endregion

    #region MonoBehaviour methods
    /// <summary>
    /// Turns this component off when any of the checked references is missing, so Update does not
    /// run against an unassigned field. Every check runs, so all missing fields are logged at once.
    /// </summary>
    private void OnEnable() {
        if (!ShieldProgressBar)
        {
            Debug.Log("ShieldProgressBar is not set.");
            enabled = false;
        }
        if (!ArmorProgressBar)
        {
            Debug.Log("ArmorProgressBar is not set.");
            enabled = false;
        }
        if (!TargetImage)
        {
            Debug.Log("TargetImage is not set.");
            enabled = false;
        }
        if (!FrameImage)
        {
            Debug.Log("FrameImage is not set.");
            enabled = false;
        }
        if (!NameText)
        {
            Debug.Log("NameText is not set.");
            enabled = false;
        }
        if (!RangeText)
        {
            Debug.Log("RangeText is not set.");
            enabled = false;
        }
        if (!FadeImage)
        {
            Debug.Log("FadeImage is not set.");
            enabled = false;
        }
        if (!_targetNumberText)
        {
            Debug.Log("_targetNumberText is not set.");
            enabled = false;
        }
    }

    private void Update()
    {
        // The slot is valid only while a player ship exists and the target list is long enough to
        // hold this slot's index. Otherwise the else branch clears the slot and hides it.
        if (MainDataModel.PlayerShip != null
            &&  CurrentTargetNumber <= MainDataModel.PlayerTargets.Count)
        {
            if (NeedUpdateTarget
                && NeedUpdateTargetNumber == CurrentTargetNumber)
            {
                // Clearing the flag first lets this slot consume the request once.
                // NeedUpdateTargetNumber is reset to 0 below so no 1-based slot matches it again.
                NeedUpdateTarget = false;
                Target = MainDataModel.PlayerTargets[CurrentTargetNumber - 1];
                // Reset before the lookup so a stale ship from a previous target cannot leak into
                // the range and bar code.
                _targetShip = null;
                if (Target != null)
                {
                    switch (Target.TargetType)
                    {
                        case SpaceObjectType.PlayerShip:
                        case SpaceObjectType.MobShip:
                            // Ships are matched on both character name and ship name. If no live
                            // ship matches, the target is dropped and Range returns to -1.
                            _targetShip = MainDataModel.Ships
                                    .FirstOrDefault(item => item.CharacterName == Target.CharacterName
                                                         && item.ShipName == Target.ShipName);
                            if (_targetShip == null)
                            {
                                Target = null;
                                Range = -1;
                            }
                            break;
                        case SpaceObjectType.Asteroid:
                            // Asteroids, wrecks and containers are matched by ObjectId in their
                            // own MainDataModel lists. A missing object drops the target the same
                            // way a missing ship does.
                            _lootObject = MainDataModel.Asteroids.FirstOrDefault(a => a.Id == Target.ObjectId);
                            if (_lootObject == null)
                            {
                                Target = null;
                                Range = -1;
                            }
                            break;
                        case SpaceObjectType.Wreck:
                            _lootObject = MainDataModel.Wrecks.FirstOrDefault(a => a.Id == Target.ObjectId);
                            if (_lootObject == null)
                            {
                                Target = null;
                                Range = -1;
                            }
                            break;
                        case SpaceObjectType.Container:
                            _lootObject = MainDataModel.Containers.FirstOrDefault(a => a.Id == Target.ObjectId);
                            if (_lootObject == null)
                            {
                                Target = null;
                                Range = -1;
                            }
                            break;
                    }
                }
                NeedUpdateTargetNumber = 0;
                NeedIsUpdate = true; 
                // The slot is shown only if the lookup left a valid target. A target of an
                // unhandled type, such as Station, keeps Target set and is shown.
                NeedSetActive = (Target != null);
            }

             if (Target != null)
            {
                switch (Target.TargetType)
                {
                    case SpaceObjectType.PlayerShip:
                    case SpaceObjectType.MobShip:
                        // The distance is scaled by 100 and truncated toward zero. For example, a
                        // distance of 1.237 gives 123.7, so RangeText shows "123 m".
                        Range = (int)(100 * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x,
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        _targetShip.Move.CurrentParameter.CurrentPosition.x,
                                        _targetShip.Move.CurrentParameter.CurrentPosition.y));
                        break;
                    case SpaceObjectType.Wreck:
                    case SpaceObjectType.Asteroid:
                    case SpaceObjectType.Container:
                        // Loot objects carry plain X/Y coordinates instead of a Move component, so
                        // this branch reads them directly. It uses the same ×100 scaling as the
                        // ship branch.
                        Range = (int)(100 * MathHelper.GetDistanceBetweenTwoPoints(
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x,
                                        MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                        _lootObject.X,
                                        _lootObject.Y));
                        break;
                }
                RangeText.text = Range + " m";
            }
        }
        else
        {
            // Clears the slot and schedules a hide through the visibility pass below.
            NeedIsUpdate = true;
            Target = null;
            Range = -1;
            NeedSetActive = false;
        }

        if (NeedIsUpdate)
        {
            NeedIsUpdate = false;
            // SetActive runs when the visibility must change, and also on every pass that shows
            // the slot, so a newly assigned target gets its icon and name reloaded. A slot that is
            // already hidden is not touched again.
            if (TargetImage.gameObject.activeSelf != NeedSetActive || NeedSetActive)
            {
                SetActive(NeedSetActive);
            }
        }

        // The frame spins every frame at a shared velocity scaled by deltaTime. It is only visible
        // on the selected slot that has a target.
        FrameImage.transform.Rotate(0, 0, MainController.TargetFrameRotationVelocity * Time.deltaTime);
        FrameImage.gameObject.SetActive(Target != null && CurrentSelectedTargetNumber == CurrentTargetNumber);
        if(Target != null)
        {
            // FadeImage covers the icon while locking. It is full for NoTarget, empty for Ready,
            // and otherwise follows the cooldown between TargetingStartTime and
            // TargetingFinishTime.
            if (Target.TargetState == TargetState.NoTarget)
            {
                FadeImage.fillAmount = 1;
            }
            else if (Target.TargetState == TargetState.Ready)
            {
                FadeImage.fillAmount = 0;
            }
            else
            {
                FadeImage.fillAmount = ShipBasic.GetCooldownProgress(Target.TargetingStartTime, Target.TargetingFinishTime);
                // Reaching 0 is what promotes the target to Ready here. The function panel is then
                // flagged so it can refresh for the locked target.
                if (FadeImage.fillAmount == 0)
                {
                    Target.TargetState = TargetState.Ready;
                    ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                }
            }

            // Bars exist only for ship targets and stay hidden until the lock is Ready. The shield
            // bar is also hidden for ships whose ShieldMax is 0.
            if (_targetShip != null)
            {
                ShieldProgressBar.gameObject.SetActive(_targetShip.ShieldMax > 0 && Target.TargetState == TargetState.Ready);
                ShieldProgressBar.SetNewValue(_targetShip.ShieldMax,
                                            _targetShip.ShipCurrentValues.CurrentShield);

                ArmorProgressBar.gameObject.SetActive(Target.TargetState == TargetState.Ready);
                ArmorProgressBar.SetNewValue(_targetShip.ArmorMax,
                                            _targetShip.ShipCurrentValues.CurrentArmor);
            }
        }
    }

    /// <summary>
    /// Shows or hides every slot element together and resets the visual state: the fade is full and
    /// both bars are hidden until Update turns them back on for a Ready ship target. Icon and text
    /// are refreshed only when a target exists.
    /// </summary>
    private void SetActive(bool active)
    {
        if (Target != null)
        {
            SetTargetIcon();
            NameText.text = GetTargetText();
            // The range reads "? m" until the next Update computes it.
            RangeText.text = "? m";
        }
        FadeImage.gameObject.SetActive(active);
        FadeImage.fillAmount = 1;
        ShieldProgressBar.gameObject.SetActive(false);
        ArmorProgressBar.gameObject.SetActive(false);
        _button.gameObject.SetActive(active);
        _backgroundImage.gameObject.SetActive(active);
        TargetImage.gameObject.SetActive(active);
        NameText.gameObject.SetActive(active);
        RangeText.gameObject.SetActive(active);
        _targetNumberText.gameObject.SetActive(active);
        TargetImage.fillAmount = 1;
    }
    #endregion

    #region Control
    /// <summary>
    /// The function panel is flagged on every click. The selection and scene-object lookup only
    /// happen when this slot was not already the selected one, so a repeated click on the same slot
    /// changes nothing else.
    /// </summary>
    public void TargetClick()
    {
        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        if (CurrentSelectedTargetNumber != CurrentTargetNumber)
        {
            CurrentSelectedTargetNumber = CurrentTargetNumber;
            BasicSpaceObject spaceObject = null;
            if (Target != null)
            {
                if (Target.TargetType == SpaceObjectType.PlayerShip
                    || Target.TargetType == SpaceObjectType.MobShip)
                {
                    // Ship targets are found among the scene's ship objects by the same character
                    // and ship name pair used in Update.
                    spaceObject = MainObjectScript.ShipObjectList.FirstOrDefault(item => item.ThisShip.CharacterName == Target.CharacterName
                                                                                       && item.ThisShip.ShipName == Target.ShipName);
                    if (spaceObject)
                    {
                        MainPlayerController.CurrentSelectedSpaceObject = spaceObject;
                        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                    }
                }
                else if (Target.TargetType == SpaceObjectType.Wreck)
                {
                    spaceObject = MainObjectScript.WreckObjectList.FirstOrDefault(item => item.ThisObject.Id == Target.ObjectId);
                    if (spaceObject)
                    {
                        MainPlayerController.CurrentSelectedSpaceObject = spaceObject;
                        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                    }
                    Debug.Log("SELECTED:targetType: " + Target.TargetType);
                }
                else if (Target.TargetType == SpaceObjectType.Station)
                {
                    // Stations are found by searching instance objects for a StationLogic
                    // component whose station name matches the target.
                    var stationObject = MainObjectScript.InstanceObjectList.FirstOrDefault(item => item.GetComponent<StationLogic>() != null
                                                                                         && item.GetComponent<StationLogic>().ThisStation.StationName == Target.StationName);
                    if (stationObject)
                    {
                        spaceObject = stationObject.GetComponent<StationLogic>();
                        if (spaceObject)
                        {
                            MainPlayerController.CurrentSelectedSpaceObject = spaceObject;
                            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                        }
                    }
                    Debug.Log("SELECTED:targetType: " + Target.TargetType);
                }
                else
                {
                    Debug.Log("targetType: " + Target.TargetType);
                }
            }
        }
    }
    #endregion

    #region Common methods
    internal static GameObject SelectTarget2(int targetNumber)
    {
        Debug.Log("TEST!!!");
        GameObject targetObject = null;
        Debug.Log(targetNumber+"(target number) - выбор цели не работает");
        return targetObject;
    }

    internal static GameObject SelectTarget(int targetNumber)
    {
        return new GameObject();
    }

    /// <summary>
    /// Returns true only when both targets are non-null, share a type, and match on that type's
    /// key. Player ships compare character name only, mob ships compare character and ship name,
    /// stations compare station name, and wrecks, asteroids and containers compare ObjectId. Any
    /// other type gives false.
    /// </summary>
    public static bool IsThisTarget(Target currentTarget, Target newTarget)
    {
        if (currentTarget == null
            || newTarget == null
            || currentTarget.TargetType != newTarget.TargetType)
        {
            return false;
        }
        switch (newTarget.TargetType)
        {
            case SpaceObjectType.PlayerShip:
                return newTarget.CharacterName == currentTarget.CharacterName;
            case SpaceObjectType.MobShip:
                return newTarget.CharacterName == currentTarget.CharacterName
                        && newTarget.ShipName == currentTarget.ShipName;
            case SpaceObjectType.Station:
                return newTarget.StationName == currentTarget.StationName;
            case SpaceObjectType.Wreck:
            case SpaceObjectType.Asteroid:
            case SpaceObjectType.Container:
                return newTarget.ObjectId == currentTarget.ObjectId;
            default:
                return false;
        }
    }

    /// <summary>
    /// Ships show their ship name and asteroids show a fixed label. Every other type, including
    /// wrecks, containers and stations, shows "?".
    /// </summary>
    private string GetTargetText()
    {
        switch (Target.TargetType)
        {
            case SpaceObjectType.PlayerShip:
            case SpaceObjectType.MobShip:
                return Target.ShipName;
            case SpaceObjectType.Asteroid:
                return "Asteroid";
            default:
                return "?";
        }
    }

    /// <summary>
    /// Both images get the same sprite, so the fade overlay matches the icon it covers.
    /// </summary>
    private void SetTargetIcon()
    {
        SetImageByTypeTarget(Target.TargetType, TargetImage, Target.ViewType);
        SetImageByTypeTarget(Target.TargetType, FadeImage, Target.ViewType);
    }

    /// <summary>
    /// Builds a sprite name from the type and viewType. For asteroids a negative viewType gets a
    /// "Part" infix: -3 gives "AsteroidPart-3" while 2 gives "Asteroid2". Stations and loot types
    /// use fixed icons and ignore viewType.
    /// </summary>
    internal static void SetImageByTypeTarget(SpaceObjectType objectType, Image image, int viewType)
    {
        switch (objectType)
        {
            case SpaceObjectType.PlayerShip:
            case SpaceObjectType.MobShip:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, "Ship" + viewType, image);
                break;
            case SpaceObjectType.Asteroid:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Asteroid, "Asteroid" + (viewType < 0 ? "Part" : string.Empty) + viewType, image);
                break;
            case SpaceObjectType.Station:
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, "Dock", image);
                break;
            case SpaceObjectType.Wreck:
            case SpaceObjectType.Container:
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, "Loot", image);
                break;
            default:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "EquipmentIconNotFound" + viewType, image);
                break;
        }
    }
    #endregion
}
