/*
 * Wraps a nested tab controller for production and schemes and passes refresh requests down to it.
 * Update clears this tab's NeedUpdate and raises the nested controller's flag, while UpdateTab
 * only clears the flag. OnEnable disables the component if the controller is not assigned.
 */
using SqlAdapter;
using UnityEngine;

/// <summary>
/// Контролер взаимодействия групп производства и схем.
/// </summary>
internal class ProductionAndSchemesTab : TabUI
{
    [SerializeField] private TabControllerUI _tabControllerUI;

    public override FastUIType TabType
    {
        get { return FastUIType.ProductionAndSchemes; }
    }

    /// <summary>
    /// Вкладка заблокирована для показа?
    /// </summary>
    public override bool IsDisabled
    {
        get { return MainController.GameState == GameStateEnum.GameOnSpace; }
    }

    public override void UpdateTab()
    {
        if (this.NeedUpdate)
        {
            this.NeedUpdate = false;
        }
    }

    private void OnEnable()
    {
        if (this._tabControllerUI == null)
        {
            Debug.Log("_tabControllerUI is not set.");
            this.enabled = false;
        }
    }

    private void Update()
    {
        if (this.NeedUpdate)
        {
            this.NeedUpdate = false;
            this._tabControllerUI.NeedUpdate = true;
        }
    }
}
