/*
 * Pages the quick-action buttons. Each rebuild makes one combined list: OpenOverview first, then
 * the functions the selected object offers, then the player's activatable modules.
 * FunctionCountOnSet entries are shown per page, and each slot button is configured as either a
 * function or a module. Rebuilds happen in Update only while NeedUpdate is set, which Start, the
 * navigation methods and ModuleOnOff's stop branch do. CurrentSetNumber and FunctionList are
 * static, so the page number lasts across instances and rebuilds.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

class FunctionOfShipPanelUI : BaseUIViewLogic {
	[SerializeField]
	private List<FunctionOfShipButtonUI> _functionSlotUIList = new List<FunctionOfShipButtonUI>();
	[SerializeField]
	private Button _navigationToLeftButton;
	[SerializeField]
	private Button _navigationToRightButton;
	[SerializeField]
	private Text _navigationLabelText;
	[SerializeField]
	private Image _navigaionBackgroundImage;

	/// <summary>
	/// Buttons per page; OnEnable disables the panel if fewer slot buttons than this are assigned.
	/// </summary>
	public const int FunctionCountOnSet = 5;
	public bool CircularNavigation = true;
	internal static int CurrentSetNumber = 1;
	internal static List<FunctionTypeEnum> FunctionList = new List<FunctionTypeEnum>();
	private List<ShipEquipment> _userShipEquipment = new List<ShipEquipment>();
	private int _maxSetNumber;

	private void OnEnable() {
		if (_functionSlotUIList == null || _functionSlotUIList.Count < FunctionCountOnSet) {
			Debug.Log(@"_functionSlotUIList is not set.");
			enabled = false;
		}
		if (!_navigationToLeftButton) {
			Debug.Log(@"_navigationToLeftButton is not set.");
			enabled = false;
		}
		if (!_navigationToRightButton) {
			Debug.Log(@"_navigationToRightButton is not set.");
			enabled = false;
		}
		if (!_navigationLabelText) {
			Debug.Log(@"_navigationLabelText is not set.");
			enabled = false;
		}
		if (!_navigaionBackgroundImage) {
			Debug.Log(@"_navigaionBackgroundImage is not set.");
			enabled = false;
		}
	}

	private void Start() {
		for (int i = 0; i < _functionSlotUIList.Count; i++) {
			// Slot numbers are 1-based, so slot n on page p shows overall entry (p-1)*5+n.
			_functionSlotUIList[i].CurrentButtonUINumber = i + 1;
		}
		NeedUpdate = true;
		Update();
	}

	private void Update() {
		if (NeedUpdate) {
			NeedUpdate = false;
			// Zero-based offset of the page's first entry; page 2 starts at entry 5.
			var currentFirstElement = (CurrentSetNumber - 1)*FunctionCountOnSet;
			FunctionList = new List<FunctionTypeEnum>{FunctionTypeEnum.OpenOverview};
			foreach (FunctionTypeEnum funType in MainPlayerController.CurrentSelectedSpaceObject.GetAvailableFunctions()) {
				FunctionList.Add(funType);
			}
			// Refreshes the shared module list before _userShipEquipment is built with the same
			// filter, so the module indices given to buttons match EquipmentForActive.
			FunctionOfShipButtonUI.UpdateStatic();
			_userShipEquipment = MainDataModel.PlayerShip.UserShipEquipment.Where(item => item.Item != null && SqlAdapter.StaticValues.IsModuleForActive(item.Item.Group)).ToList();
			foreach (FunctionOfShipButtonUI functionUI in _functionSlotUIList) {
				// With 3 functions and 4 modules (7 entries) on page 2, slot 1 shows entry 6 and
				// slots 3 to 5 are hidden. Entry 6 is past the 3 functions, so it becomes module
				// index 6-1-3=2.
				functionUI.gameObject.SetActive(currentFirstElement + functionUI.CurrentButtonUINumber <= FunctionList.Count + _userShipEquipment.Count);
				if (functionUI.gameObject.activeSelf) {
					if (currentFirstElement + functionUI.CurrentButtonUINumber <= FunctionList.Count) {
						// Function slots get an index but no callback, so their clicks take the
						// fixed-function path.
						functionUI.SetNewValues(null, FunctionList[currentFirstElement + functionUI.CurrentButtonUINumber - 1], null,
						                        currentFirstElement + functionUI.CurrentButtonUINumber - 1);
					}
					else {
						functionUI.SetNewValues(_userShipEquipment[currentFirstElement + functionUI.CurrentButtonUINumber - 1 - FunctionList.Count], FunctionTypeEnum.Empty,
						                        FunctionOfShipButtonUI.ModuleOnOff, currentFirstElement + functionUI.CurrentButtonUINumber - 1 - FunctionList.Count);
					}
				}
			}
			_maxSetNumber = GetCount();
			// With circular navigation both arrows appear whenever there is more than one page;
			// otherwise left shows only after page 1 and right only before the last page.
			_navigationToLeftButton.gameObject.SetActive(CircularNavigation && _maxSetNumber > 1 || CurrentSetNumber > 1);
			_navigationToRightButton.gameObject.SetActive(CircularNavigation && _maxSetNumber > 1 || CurrentSetNumber < _maxSetNumber);
			_navigationLabelText.text = _maxSetNumber > 1 ? string.Concat(CurrentSetNumber, " / ", _maxSetNumber) : string.Empty;
			_navigaionBackgroundImage.gameObject.SetActive(_maxSetNumber > 1);
		}
	}

	public void NavigationToLeft() {
		// On page 1 of 3, circular navigation wraps to page 3; without it the page stays at 1.
		CurrentSetNumber = CurrentSetNumber > 1 ? CurrentSetNumber - 1 : CircularNavigation ? _maxSetNumber : 1;
		NeedUpdate = true;
	}

	public void NavigationToRight() {
		CurrentSetNumber = CurrentSetNumber < _maxSetNumber ? CurrentSetNumber + 1 : CircularNavigation ? 1 : _maxSetNumber;
		NeedUpdate = true;
	}

	private int GetCount() {
		// Ceiling division of the entry count by the page size: 7 entries give (6/5)+1=2 pages and
		// 5 entries give 1. OpenOverview is always present, so the count is at least 1 and the
		// result at least 1.
		return ((FunctionList.Count + _userShipEquipment.Count - 1) / FunctionCountOnSet) + 1;
	}
}
