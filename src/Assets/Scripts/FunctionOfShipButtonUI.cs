/*
 * Drives one quick-action button and holds the static logic that decides whether a function may
 * run. The button shows either a fixed function, such as targeting or the overview, or one of the
 * player's activatable ship modules. SetNewValues configures the button. A click either calls the
 * supplied per-slot callback, which the panel sets to ModuleOnOff for module buttons, or starts
 * the fixed function through FastPanelUIViewLogic. FunctionIsAvailable checks the game state, the
 * selected space object and the player's target list, and passes module start/stop questions to
 * ReadyForStartOrStop. The static EquipmentForActive list is shared by every button and indexed by
 * slot number, so UpdateStatic must refresh it before those indices are used.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

public class FunctionOfShipButtonUI : MonoBehaviour {
	[SerializeField]
	private Image _functionImage;
	/// <summary>
	/// SetNewValues gives this image the same sprite as _functionImage, and Update sets its
	/// fillAmount every frame from the module's cooldown progress; function buttons never get a
	/// fill value from here.
	/// </summary>
	[SerializeField]
	private Image _fadeImage;
	/// <summary>
	/// Visible only while the button holds a module with an item that is active now; Update also
	/// spins it every frame.
	/// </summary>
	[SerializeField]
	private Image _frameImage;
	[SerializeField]
	private Text _functionLabel;

	/// <summary>
	/// Only guards the fixed-function path of FunctionClick: SetFade(true) clears it after a
	/// function is started and SetNewValues sets it again, so a function button fires once per
	/// configuration.
	/// </summary>
	internal bool Clickable = true;
	/// <summary>
	/// 1-based position of this button on its panel page, assigned by the panel's Start; it is also
	/// passed to StartFunctionByType.
	/// </summary>
	internal int CurrentButtonUINumber;
	private bool _isNeedUpdate = true;
	private ShipEquipment _userShipEquipment;
	private FunctionTypeEnum _function;
	private System.Action<int> _actionOnClick;
	/// <summary>
	/// -1 means no click index. For module buttons it is the slot index into EquipmentForActive
	/// that is handed to the callback.
	/// </summary>
	private int _indexForClick= -1;
	/// <summary>
	/// Shared by all buttons: the player's equipment that has an item whose group is an active-type
	/// module, in ship order, rebuilt by UpdateStatic. Slot numbers elsewhere are positions in this
	/// list.
	/// </summary>
	internal static List<ShipEquipment> EquipmentForActive = new List<ShipEquipment>();

	/// <summary>
	/// Each missing reference is logged and disables the component, so Update never runs against a
	/// null image or label. All four checks run, so every missing reference gets reported, not just
	/// the first.
	/// </summary>
	private void OnEnable() {
		if (!_functionImage) {
			Debug.Log(@"_functionImage is not set.");
			enabled = false;
		}
		if (!_fadeImage) {
			Debug.Log(@"_fadeImage is not set.");
			enabled = false;
		}
		if (!_frameImage) {
			Debug.Log(@"_frameImage is not set.");
			enabled = false;
		}
		if (!_functionLabel) {
			Debug.Log(@"_functionLabel is not set.");
			enabled = false;
		}
	}

	/// <summary>
	/// Applies the frame visibility and fade fill once right away, not only from the next regular
	/// Update.
	/// </summary>
	private void Start() {
		Update();
	}

	private void Update() {
		if (_isNeedUpdate) {
			_isNeedUpdate = false;
		}
		// A function button (no equipment) always hides the frame; a module button shows it only
		// while the module is switched on.
		_frameImage.gameObject.SetActive(_userShipEquipment != null && _userShipEquipment.Item != null && _userShipEquipment.IsActiveNow);
		// Fade fill and frame rotation apply only to module buttons; the rotation happens whether
		// or not the frame is currently visible.
		if (_userShipEquipment != null) {
			_fadeImage.fillAmount = ShipBasic.GetCooldownProgress(_userShipEquipment.LastUpdate, SqlAdapter.StaticValues.GetModuleOnFinishTime(_userShipEquipment.LastUpdate), true);
			_frameImage.transform.Rotate(0f, 0f, MainController.TargetFrameRotationVelocity * Time.deltaTime);
		}
	}

	/// <summary>
	/// The panel gives function buttons an index but a null callback, so only module buttons take
	/// the first branch, where the callback (ModuleOnOff) gets the slot index. Function buttons
	/// start their function and then fade until SetNewValues is called again.
	/// </summary>
	public void FunctionClick() {
		if (_actionOnClick != null && _indexForClick != -1) {
			_actionOnClick(_indexForClick);
			_isNeedUpdate = true;
		} else if (Clickable) {
			SetFade(true);
			FastPanelUIViewLogic.StartFunctionByType(_function, CurrentButtonUINumber);
		}
	}

	/// <summary>
	/// Fading hides only the label and blocks the function path; both images stay as they are.
	/// </summary>
	private void SetFade(bool isFade) {
		Clickable = !isFade;
		_functionLabel.gameObject.SetActive(!isFade);
	}

	/// <summary>
	/// Clears any fade, stores the new content, then either loads sprites and label text or hides
	/// the whole button. Equipment takes precedence: a non-null userShipEquipment makes this a
	/// module button whatever function is passed.
	/// </summary>
	internal void SetNewValues(ShipEquipment userShipEquipment, FunctionTypeEnum function, System.Action<int> actionForClick, int indexForClick) {
		SetFade(false);
		_userShipEquipment = userShipEquipment;
		_function = function;
		_actionOnClick = actionForClick;
		_indexForClick = indexForClick;
		// With equipment, the button shows only if the slot holds an item; without equipment, it
		// shows for any function except Empty. For example, an equipment entry whose Item is null
		// hides the button.
		if (_userShipEquipment != null ? _userShipEquipment.Item != null : _function != FunctionTypeEnum.Empty) {
			if (_userShipEquipment == null && _function == FunctionTypeEnum.Target) {
				var isActive = FunctionIsAvailable(FunctionTypeEnum.Target);
				// The icon switches to the Untarget sprite whenever targeting is not currently
				// available, but _function stays Target, so a click still starts the Target
				// function.
				SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, isActive ? _function.ToString() : FunctionTypeEnum.Untarget.ToString(), _fadeImage);
				SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, isActive ? _function.ToString() : FunctionTypeEnum.Untarget.ToString(), _functionImage);
				_functionLabel.text = string.Empty;
			} else if (_userShipEquipment == null && _function == FunctionTypeEnum.OpenOverview) {
				// The overview button reuses the Sensor equipment sprite instead of a fast-panel
				// icon.
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor, _fadeImage);
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor, _functionImage);
				_functionLabel.text = string.Empty;
			} else {
				// Module buttons load an Equipment sprite named after the item's group; function
				// buttons load a FastIcon sprite named after the function.
				SpriteHelper.LoadPicture(_userShipEquipment != null ? SpriteTypeEnum.Equipment : SpriteTypeEnum.FastIcon, _userShipEquipment != null ? _userShipEquipment.Item.Group.ToString() : _function.ToString(), _fadeImage);
				SpriteHelper.LoadPicture(_userShipEquipment != null ? SpriteTypeEnum.Equipment : SpriteTypeEnum.FastIcon, _userShipEquipment != null ? _userShipEquipment.Item.Group.ToString() : _function.ToString(), _functionImage);
				// For a module that is active on a target with TargetNumber 2 the label reads "2".
				// An inactive or untargeted module shows nothing, and a function button shows its
				// enum name.
				_functionLabel.text = _userShipEquipment != null ? _userShipEquipment.Target != null && _userShipEquipment.IsActiveNow ? _userShipEquipment.Target.TargetNumber.ToString() : string.Empty : _function.ToString();
			}
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Works by the type of the selected object; a station or no selection falls through to false.
	/// needState requires the space game state with the player ship's script state Empty, and every
	/// Target/Untarget answer needs it.
	/// </summary>
	internal static bool FunctionIsAvailable(FunctionTypeEnum functionType, int equipmentSlotNumber = 0) {
	    bool needState = MainController.GameState == GameStateEnum.GameOnSpace && MainDataModel.PlayerShip.ShipScriptState == ShipScriptStateEnum.Empty;
        bool selectedShipAlive = MainPlayerController.CurrentSelectedSpaceObject is ShipLogic && ((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipCurrentValues.CurrentArmor > 0;
        bool selectedStation = MainPlayerController.CurrentSelectedSpaceObject is StationLogic;
        bool selectedWreck = MainPlayerController.CurrentSelectedSpaceObject is WreckLogic;
	    bool selectedAsteroid = MainPlayerController.CurrentSelectedSpaceObject is AsteroidLogic;
		if (MainPlayerController.CurrentSelectedSpaceObject is ShipLogic) {
			if (MainPlayerController.CurrentSelectedSpaceObject && MainPlayerController.CurrentSelectedSpaceObject is ShipLogic && !((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.IsCurrentPlayer) {
				switch (functionType) {
					case FunctionTypeEnum.Target:
						// Target needs a living ship (armor above 0) that is not yet among
						// PlayerTargets by character and ship name, and a target list below
						// MaxTargetCount. With a limit of 3 and three targets held, this is false
						// even for an untargeted ship.
						return needState && selectedShipAlive && MainDataModel.PlayerTargets.FirstOrDefault(item => item.CharacterName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.CharacterName && item.ShipName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipName) == null && MainDataModel.PlayerTargets.Count < SqlAdapter.StaticValues.MaxTargetCount;
					case FunctionTypeEnum.Untarget:
						// Untarget needs a matching target that has reached TargetState.Ready.
						return needState && selectedShipAlive && MainDataModel.PlayerTargets.Any(item => item.CharacterName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.CharacterName && item.ShipName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipName && item.TargetState == TargetState.Ready);
				}
			}
			// Every other function on a ship, and every function when the player's own ship is
			// selected, is judged as a module start/stop against the PlayerShip object type.
			return ReadyForStartOrStop(SpaceObjectType.PlayerShip, functionType, equipmentSlotNumber);
		}
		if (MainPlayerController.CurrentSelectedSpaceObject is WreckLogic) {
			switch (functionType) {
				case FunctionTypeEnum.Target:
					// Wrecks, containers and asteroids are matched by ObjectId instead of names
					// and have no armor check.
					return needState
							&& MainDataModel.PlayerTargets.FirstOrDefault(item => item.ObjectId == ((WreckLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject.Id) == null && MainDataModel.PlayerTargets.Count < SqlAdapter.StaticValues.MaxTargetCount
							;
				case FunctionTypeEnum.Untarget:
					return needState && MainDataModel.PlayerTargets.Any(item => item.ObjectId == ((WreckLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject.Id && item.TargetState == TargetState.Ready);
				default:
					return ReadyForStartOrStop(SpaceObjectType.Wreck, functionType, equipmentSlotNumber);
			}
		}
		if (MainPlayerController.CurrentSelectedSpaceObject is ContainerLogic) {
			switch (functionType) {
				case FunctionTypeEnum.Target:
					return needState && MainDataModel.PlayerTargets.FirstOrDefault(item => item.ObjectId == ((ContainerLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject.Id) == null && MainDataModel.PlayerTargets.Count < SqlAdapter.StaticValues.MaxTargetCount;
				case FunctionTypeEnum.Untarget:
					return needState && MainDataModel.PlayerTargets.Any(item => item.ObjectId == ((ContainerLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject.Id && item.TargetState == TargetState.Ready);
				default:
					return ReadyForStartOrStop(SpaceObjectType.Container, functionType, equipmentSlotNumber);
			}
		}
		if (MainPlayerController.CurrentSelectedSpaceObject is AsteroidLogic) {
			switch (functionType) {
				case FunctionTypeEnum.Target:
					return needState && MainDataModel.PlayerTargets.FirstOrDefault(item => item.ObjectId == ((AsteroidLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject.Id) == null && MainDataModel.PlayerTargets.Count < SqlAdapter.StaticValues.MaxTargetCount;
				case FunctionTypeEnum.Untarget:
					return needState && MainDataModel.PlayerTargets.Any(item => item.ObjectId == ((AsteroidLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisObject.Id && item.TargetState == TargetState.Ready);
				default:
					return ReadyForStartOrStop(SpaceObjectType.Asteroid, functionType, equipmentSlotNumber);
			}
		}
		// Stations and an empty selection offer no function here.
		return false;
	}

	/// <summary>
	/// Only ModuleStartWork and ModuleStopWork can be true; every other function type gives false.
	/// </summary>
	private static bool ReadyForStartOrStop(SpaceObjectType objectType, FunctionTypeEnum functionType, int equipmentSlotNumber) {
		if (functionType == FunctionTypeEnum.ModuleStartWork) {
			// An active module cannot be started again. ModuleIsActive returns false for a slot
			// past the end of EquipmentForActive, so the next line then needs a valid slot index.
			if (ModuleIsActive(equipmentSlotNumber)) {
				return false;
			}
			// Whether the module can start depends on the selected object's type and the item's
			// group, looked up in StaticValues.
			return SqlAdapter.StaticValues.CheckIsAvailableForStartWorkByTargetType(objectType, EquipmentForActive[equipmentSlotNumber].Item.Group);
		}
		if (functionType == FunctionTypeEnum.ModuleStopWork) {
			// Stopping is allowed exactly when the module is active.
			return ModuleIsActive(equipmentSlotNumber);
		}
		return false;
	}

	/// <summary>
	/// Toggles one module. Starting needs enough energy and a true start check; otherwise the stop
	/// check is tried. A click on an active module therefore always goes to the stop branch, since
	/// starting is refused for active modules. An inactive module with 10 energy and EnergyNeed 15
	/// fails both checks and nothing is sent.
	/// </summary>
	internal static void ModuleOnOff(int equipmentSlotNumber) {
	    ShipEquipment curEquipment = EquipmentForActive[equipmentSlotNumber];
		if (MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy >= curEquipment.Item.ItemEquipment.EnergyNeed
		    && FunctionIsAvailable(FunctionTypeEnum.ModuleStartWork, equipmentSlotNumber)) {
			// Modules without a targeting type start at once, without any target lookup.
			if (SqlAdapter.StaticValues.GetTargetingTypeByEquipmentName(curEquipment.Item.Group) == ModuleTargetingTypeEnum.Empty) {
				MainController.AppServerClient.send(CommandEnum.ModuleOn, curEquipment);
				PlayerFunction.StartUseEquipmentWithoutTarget(equipmentSlotNumber);
			} else {
				ShipBasic selectedShip = null;
				SqlAdapter.BaseInstanceSpaceObject otherObject = null;
				SqlAdapter.Target currentSelectedTarget = null;
				// FunctionIsAvailable only returns true for a selected ship, wreck, container or
				// asteroid, so a selection exists at this point.
				if (MainPlayerController.CurrentSelectedSpaceObject is ShipLogic) {
					selectedShip = ((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip;
				} else {
					otherObject = MainPlayerController.CurrentSelectedSpaceObject.ThisObject;
				}
				if (selectedShip != null) {
					// A ship must already be in PlayerTargets by character and ship name; if not,
					// no command is sent.
					currentSelectedTarget = MainDataModel.PlayerTargets.FirstOrDefault(item => item.CharacterName == ((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip.CharacterName && item.ShipName == ((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipName);
					if (currentSelectedTarget == null) {
						return;
					}
					curEquipment.Target = currentSelectedTarget;
					currentSelectedTarget = MainDataModel.PlayerTargets.FirstOrDefault(item => item.CharacterName == selectedShip.CharacterName && item.ShipName == selectedShip.ShipName);
				} else if (otherObject != null) {
					if (otherObject is SqlAdapter.Asteroid) {
						// Non-ship objects are matched by both target type and ObjectId, so equal
						// ids of different kinds do not collide.
						currentSelectedTarget = MainDataModel.PlayerTargets.FirstOrDefault(target => target.TargetType == SpaceObjectType.Asteroid && target.ObjectId == otherObject.Id);
					} else if (otherObject is SqlAdapter.Wreck) {
						currentSelectedTarget = MainDataModel.PlayerTargets.FirstOrDefault(target => target.TargetType == SpaceObjectType.Wreck && target.ObjectId == otherObject.Id);
					} else if (otherObject is SqlAdapter.Container) {
						currentSelectedTarget = MainDataModel.PlayerTargets.FirstOrDefault(target => target.TargetType == SpaceObjectType.Container && target.ObjectId == otherObject.Id);
					}
				}
				// The module switches on only once its target is Ready; until then no ModuleOn is
				// sent.
				if (currentSelectedTarget != null && currentSelectedTarget.TargetState == TargetState.Ready) {
					// Applies the same filter as UpdateStatic to the live equipment list and takes
					// the same slot position, marking that entry active with its target before the
					// command goes to the server.
					ShipEquipment curPlayerEquipment = MainDataModel.PlayerShip.UserShipEquipment.Where(item => item.Item != null && SqlAdapter.StaticValues.IsModuleForActive(item.Item.Group)).ToList()[equipmentSlotNumber];
					curPlayerEquipment.IsActiveNow = true;
					curPlayerEquipment.Target = currentSelectedTarget;
					curEquipment.Target = currentSelectedTarget;
					MainController.AppServerClient.send(CommandEnum.ModuleOn, curEquipment);
				}
			}
		}
		else if (FunctionIsAvailable(FunctionTypeEnum.ModuleStopWork, equipmentSlotNumber)) {
			// Tells the server, stops the module locally, then flags the function panel to rebuild
			// its buttons on its next Update.
			MainController.AppServerClient.send(CommandEnum.ModuleOff, curEquipment);
			PlayerFunction.StopModule(equipmentSlotNumber);
			ViewGlobalController.FunctionPanelView.NeedUpdate = true;
		}
	}

	/// <summary>
	/// The panel calls this on each rebuild, before it assigns slot indices to module buttons, so
	/// those indices match this list.
	/// </summary>
	internal static void UpdateStatic() {
		EquipmentForActive = MainDataModel.PlayerShip.UserShipEquipment.Where(item => item.Item != null && SqlAdapter.StaticValues.IsModuleForActive(item.Item.Group)).ToList();
	}

	/// <summary>
	/// A slot number past the end of the list counts as inactive instead of throwing.
	/// </summary>
	private static bool ModuleIsActive(int equipmentSlotNumber) {
		if (EquipmentForActive.Count > equipmentSlotNumber) {
			return EquipmentForActive[equipmentSlotNumber].IsActiveNow;
		}
		return false;
	}

	private static bool FunctionIsAvailableForModule(bool onlyForFreeFly, bool onlyForLiveShips, int equipmentSlotNumber) {
		if (EquipmentForActive.Count > equipmentSlotNumber) {
			if (EquipmentForActive[equipmentSlotNumber].Item != null) {
				switch (SqlAdapter.StaticValues.GetTargetingTypeByEquipmentName(EquipmentForActive[equipmentSlotNumber].Item.Group)) {
					case ModuleTargetingTypeEnum.DamageToTarget:
						return onlyForFreeFly && onlyForLiveShips && (MainDataModel.PlayerTargets.Any(item => item.CharacterName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.CharacterName && item.ShipName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipName && item.TargetState == TargetState.Ready));
					case ModuleTargetingTypeEnum.SupportToTarget:
						return onlyForFreeFly && onlyForLiveShips && (MainDataModel.PlayerTargets.Any(item => item.CharacterName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.CharacterName && item.ShipName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipName && item.TargetState == TargetState.Ready));
					case ModuleTargetingTypeEnum.Empty:
						return true;
				}
			}
		}
		return false;
	}

	private static void CallFunction(int numberOfFunction) {
		if (MainPlayerController.CurrentSelectedSpaceObject && MainPlayerController.CurrentSelectedSpaceObject is StationLogic) {
		}
		else if (MainPlayerController.CurrentSelectedSpaceObject && MainPlayerController.CurrentSelectedSpaceObject is ShipLogic && !((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip.IsCurrentPlayer) {
			switch (numberOfFunction) {
				case 1:
					if (FunctionIsAvailable(FunctionTypeEnum.InviteToWing)) {
						return;
					}
					break;
			}
		}
		else {
			switch (numberOfFunction) {
				case 1:
					if (FunctionIsAvailable(FunctionTypeEnum.RemoveFromWing)) {
						return;
					}
					break;
			}
		}
	}
}
