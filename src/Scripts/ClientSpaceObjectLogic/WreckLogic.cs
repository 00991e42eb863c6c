/*
 * Handles a wreck as a loot object. OnEnable requires the explosion object, and Update runs the
 * shared BaseUpdate only in space or on a station, once data is assigned.
 */
using UnityEngine;

/// <summary>
///     Класс обломков
/// </summary>
internal class WreckLogic : LootObjectLogic
{
    #region Инициализация атрибутов

    /// <summary>
    ///     Объект взрыва обломков
    /// </summary>
    [SerializeField]
    internal GameObject ShipExplosion;

    #endregion

    #region Функционал Unity для класса

    private void OnEnable()
    {
        if (!ShipExplosion)
        {
            Debug.Log("ShipExplosion is not set.");
            enabled = false;
        }
        BaseOnEnable();
    }


    private void Update()
    {
        if (ThisObject == null) return;
        if (MainController.GameState == GameStateEnum.GameOnSpace || MainController.GameState == GameStateEnum.GameOnStation)
        {
            BaseUpdate();
        }
    }

    #endregion
}
