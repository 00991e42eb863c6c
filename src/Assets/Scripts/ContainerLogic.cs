/*
 * Loot container that spins its renderer root and runs the shared BaseUpdate while play is in
 * space or on a station. It inherits the Loot menu from LootObjectLogic.
 */
using UnityEngine;

internal class ContainerLogic : LootObjectLogic
{
    #region variables

    [SerializeField] private GameObject _containerRendererRoot;

    #endregion

    #region unity functions

    private void OnEnable()
    {
        if (_containerRendererRoot == null)
        {
            Debug.Log("_containerRendererRoot is not set.");
            enabled = false;
        }

        BaseOnEnable();
    }

    private void Update()
    {
        if (ThisObject != null)
        {
            if (MainController.GameState == GameStateEnum.GameOnSpace || MainController.GameState == GameStateEnum.GameOnStation)
            {
                BaseUpdate();

                // Rotates only the child renderer about Z, by ContainerRotationVelocity degrees
                // per second. The object's own transform stays unrotated.
                _containerRendererRoot.transform.Rotate(0, 0, MainController.ContainerRotationVelocity * Time.deltaTime);
            }
        }
    }

    #endregion
}
