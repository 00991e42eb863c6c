/*
 * Checks the ship sprite's references when enabled: a live ship needs ShipLogic and a wreck needs
 * ShipExplosion. If the required one is missing, it logs and disables the component.
 */
using UnityEngine;

public class ShipSpriteLogic : MonoBehaviour
{
    #region variables

    [SerializeField] internal ShipLogic ShipLogic;
    [SerializeField] internal GameObject ShipExplosion;

    /// <summary>
    /// Chooses which of the two references OnEnable requires.
    /// </summary>
    public bool IsWreck;

    #endregion

    #region unity functions

    private void OnEnable()
    {
        if (!IsWreck && !ShipLogic)
        {
            Debug.Log("ShipLogic is not set.");
            enabled = false;
        }

        if (IsWreck && !ShipExplosion)
        {
            Debug.Log("ShipExplosion is not set.");
            enabled = false;
        }
    }

    #endregion
}
