using UnityEngine;

/// <summary>
/// Вкладка корабля и груза.
/// </summary>
internal class ShipAndCargoTab : TabUI
{
    #region SerializeField

    /// <summary>
    /// Ссылка на контроллер вкладки.
    /// </summary>
    [SerializeField]
    private TabControllerUI _tabControllerUI;

    #endregion

    /// <summary>
    /// Либо груз, либо корабль.
    /// </summary>
    public override FastUIType TabType
    {
        get { return FastUIType.ShipAndCargoTabController; }
    }

    /// <summary>
    /// Сбрасывает флаг обновления.
    /// </summary>
    public override void UpdateTab()
    {
        // This only clears the flag, so calling it before Update in the same frame drops the
        // pending cargo refresh.
        if (NeedUpdate)
        {
            NeedUpdate = false;
        }
    }

    #region private void methods

    /// <summary>
    /// При включении.
    /// </summary>
    private void OnEnable()
    {
        // выводит сообщение и отключает скрипт, если не задан контроллер вкладок.
        if (_tabControllerUI == null)
        {
            Debug.Log("_tabControllerUI is not set.");
            // Disabling stops Unity from calling Update, which would otherwise dereference the
            // missing controller every frame.
            enabled = false;
            return;
        }
    }

    /// <summary>
    /// запрашивает обновление вкладок.
    /// </summary>
    private void Update()
    {
        if (NeedUpdate)
        {
            // Cleared first, so each request triggers exactly one refresh.
            NeedUpdate = false;

            // обновляет список груза.
            ItemsListTab.SendUpdateItemListCommand(ItemListType.Cargo);

            // обновляет вкладку корабля или груза пришедшую в это окно.
            _tabControllerUI.NeedUpdate = true;
        }
    }

    #endregion
}
