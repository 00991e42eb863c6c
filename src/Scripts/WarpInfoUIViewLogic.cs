/*
 * Shows one status line while a jump or the undock animation is running. Callers set State and the
 * static start and finish ids, then raise NeedUpdate. The next Update clears the flag and rewrites
 * the text once, so changing the ids alone shows nothing new. Each end of a jump is named by its
 * station name, or by its location name when that is empty, or by "?" when the system id is not
 * among the known star systems.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно на время прыжка и анимации дока.
/// </summary>
internal class WarpInfoUIViewLogic : BaseUIViewLogic
{
    internal enum JumpUndockStates
    {
        Jump_AnyState,
        Undock_Animation
    }

    [SerializeField]
    private Text _infoText;

    internal JumpUndockStates State;

    /// <summary>
    /// Откуда и куда выполняется прыжок.
    /// </summary>
    internal static int StartSystemId;
    internal static int StartInstanceId;
    internal static int FinishSystemId;
    internal static int FinishInstanceId;

    private void OnEnable()
    {
        // Without the text component the script disables itself, so Update never reaches the null
        // _infoText.
        if (!_infoText)
        {
            Debug.Log("_infoText is not set.");
            enabled = false;
        }
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            switch (State)
            {
                case JumpUndockStates.Jump_AnyState:
                    _infoText.text = "Прыжок: " + GetLocationText(StartSystemId, StartInstanceId) + " -> " + GetLocationText(FinishSystemId, FinishInstanceId);
                    break;
                case JumpUndockStates.Undock_Animation:
                    _infoText.text = "Стыковочные операции...";
                    break;
            }
        }
    }

    private static string GetLocationText(int systemId, int instanceId)
    {
        // An unknown system id gives "?" before either name lookup runs.
        if (!MainDataModel.StarSystems.Any(item => item.SystemsID == systemId))
        {
            return "?";
        }
        var stationName = TextHelper.GetStationNameByUserLocation(systemId, instanceId);
        return string.IsNullOrEmpty(stationName) ? TextHelper.GetLocationNameBySystemIdAndInstanceId(systemId, instanceId) : stationName;
    }
}
