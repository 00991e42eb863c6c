/*
 * Cycles a light through an ordered list of beacons. Start lights the beacon at the current index,
 * and each SetNextBeaconForActive call toggles the current beacon and the next one in the list,
 * wrapping back to the start.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeaconGroupLogic : MonoBehaviour
{
    #region variables

    [SerializeField]
    private List<LightingBlockLogic> _beaconList;

    private int _currentActiveBeacon;

    #endregion

    #region unity functions

    private void OnEnable()
    {
        if (_beaconList == null || _beaconList.Count == 0)
        {
            Debug.Log("_beaconList is not set.");
            enabled = false;
        }
    }

    private void Start()
    {
        _beaconList[_currentActiveBeacon].StartLightTrigger();
    }

    #endregion

    #region functions

    /// <summary>
    /// Toggles the current beacon and then the following one, wrapping from the last index to 0;
    /// with 3 beacons, index 2 moves to 0. With a single beacon it only toggles that beacon, so the
    /// beacon blinks.
    /// </summary>
    internal void SetNextBeaconForActive()
    {
        _beaconList[_currentActiveBeacon].StartLightTrigger();
        if (_beaconList.Count > 1)
        {
            if (_currentActiveBeacon + 1 == _beaconList.Count)
            {
                _currentActiveBeacon = 0;
            }
            else
            {
                _currentActiveBeacon++;
            }
            _beaconList[_currentActiveBeacon].StartLightTrigger();
        }
    }

    #endregion
}
