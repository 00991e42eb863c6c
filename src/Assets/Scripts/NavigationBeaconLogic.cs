/*
 * Navigation beacon that advances every dock beacon group to its next light once per second. It
 * runs BaseUpdate only in the two play states, but the blinking timer runs in every game state.
 * The selection menu offers Unselect, Target and terminal connection.
 */
using System.Collections.Generic;
using UnityEngine;

internal class NavigationBeaconLogic : BasicSpaceObject
{
    #region variables

    [SerializeField] 
    private List<BeaconGroupLogic> _dockBeaconGroups;

    /// <summary>
    /// Time of the next advance. It starts at 0, so the first Update triggers at once.
    /// </summary>
    private float _nextTimeForBeaconTriggerActive;
    private const float _deltaForBeaconTriggerActive = 1f;

    #endregion

    #region unity functions

    private void OnEnable()
    {
        if (_dockBeaconGroups == null || _dockBeaconGroups.Count == 0)
        {
            Debug.Log("_dockBeaconGroups is not set.");
            enabled = false;
        }

        BaseOnEnable();
    }

    private void Update()
    {
        //мигалки  в Секунду
        if (Time.time >= _nextTimeForBeaconTriggerActive)
        {
            // The next deadline counts from the current time rather than from the previous
            // deadline, so a long frame delays later steps: a trigger at 3.2 s sets the next one
            // for 4.2 s.
            _nextTimeForBeaconTriggerActive = Time.time + _deltaForBeaconTriggerActive;
            foreach (var beaconGroup in _dockBeaconGroups)
            {
                beaconGroup.SetNextBeaconForActive();
            }
        }

        if (MainController.GameState == GameStateEnum.GameOnSpace || MainController.GameState == GameStateEnum.GameOnStation)
        {
            BaseUpdate();
        }
    }

    //возможные действия для объекта
    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>()
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.Target,
            FunctionTypeEnum.ConnectWithTerminal_TEst
        };
    }

    #endregion
}
