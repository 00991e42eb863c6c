/*
 * Shows one station from its Station data object (ThisStation). OnEnable checks the inspector
 * references, and Start puts the corporation logo on each block and places the station. Update
 * rotates the docking frame, shows it only while the station is selected, and steps the beacon
 * lights once per second. The trigger collider sets MainPlayerController.IsDockingZone on enter
 * and exit, and DestroyThisObject makes the next Update remove the station.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Основная логика станции
/// </summary>
internal class StationLogic : BasicSpaceObject
{
    #region Инициализация атрибутов

    /// <summary>
    /// Спрайт тела станции
    /// </summary>
    [SerializeField]
    internal GameObject StationSprite;

    /// <summary>
    /// Спрайт рамки, которая активируется при выделении станции
    /// </summary>
    [SerializeField]
    internal GameObject DockingFrameSprite;
    /// <summary>
    /// Рендер спрайта тела станции
    /// </summary>
    [SerializeField]
    internal GameObject StationRenderer;

    /// <summary>
    /// Текст станции
    /// </summary>
    [SerializeField] internal GameObject StationText;

    /// <summary>
    /// Коллайдер дочковой зоны
    /// </summary>
    [SerializeField]
    internal CircleCollider2D DockingZoneCollider;

    /// <summary>
    /// Коллайдер выделения станции
    /// </summary>
    [SerializeField]
    internal CircleCollider2D SelectStationCollider;

    /// <summary>
    /// Лист со спрайтами, которые находятся на спрайте станции
    /// </summary>
    [SerializeField]
    internal List<StationSpriteLogic> StationBlockList;

    /// <summary>
    /// Лист с группами маяков
    /// </summary>
    [SerializeField]
    internal List<BeaconGroupLogic> DockBeaconGroups;

    /// <summary>
    /// Класс станции
    /// </summary>
    internal Station ThisStation;

    /// <summary>
    /// When true, the next Update destroys this GameObject.
    /// </summary>
    internal bool DestroyThisObject;

    /// <summary>
    /// Time at which the beacon groups next advance. With the 1 s delta they step once per second.
    /// </summary>
    private float _nextTimeForBeaconTriggerActive;
    private const float _deltaForBeaconTriggerActive = 1f;
    #endregion

    #region Функционал Unity для класса

    /// <summary>
    /// Each missing reference is logged and disables the component, and empty block or beacon lists
    /// count as missing. BaseOnEnable runs either way.
    /// </summary>
    private void OnEnable()
    {
        if (!StationSprite)
        {
            Debug.Log("StationSprite is not set.");
            enabled = false;
        }
        if (!DockingFrameSprite)
        {
            Debug.Log("DockingFrameSprite is not set.");
            enabled = false;
        }
        if (!StationRenderer)
        {
            Debug.Log("StationRenderer is not set.");
            enabled = false;
        }
        if (!StationText)
        {
            Debug.Log("StationText is not set.");
            enabled = false;
        }
        if (DockingZoneCollider == null)
        {
            Debug.Log("DockingZoneCollider is not set.");
            enabled = false;
        }
        if (SelectStationCollider == null)
        {
            Debug.Log("SelectStationCollider is not set.");
            enabled = false;
        }
        if (StationBlockList == null || StationBlockList.Count == 0)
        {
            Debug.Log("StationBlockList is not set.");
            enabled = false;
        }
        if (DockBeaconGroups == null || DockBeaconGroups.Count == 0)
        {
            Debug.Log("DockBeaconGroups is not set.");
            enabled = false;
        }
        BaseOnEnable();
    }

    private void Start()
    {
        // Without station data the component disables itself before placing anything.
        if (ThisStation == null)
        {
            enabled = false;
            Debug.Log("ThisStation is not set.");
            return;
        }
        foreach (var stationBlock in StationBlockList)
        {
            stationBlock.SetLogoForStationBlock(ThisStation.Corporation);
        }
        // The station body sits at z = 10 and its docking frame at z = 8.
        transform.position = new Vector3((float)ThisStation.X, (float)ThisStation.Y, 10);
        DockingFrameSprite.transform.position = new Vector3(transform.position.x, transform.position.y, 8);
    }

    private void Update()
    {
        // Once destruction is requested the frame handling is skipped, but the beacon step below
        // still runs this frame.
        if (DestroyThisObject)
        {
            Destroy(gameObject);
        }
        else
        {
            DockingFrameSprite.transform.Rotate(0, 0, MainController.TargetFrameRotationVelocity * Time.deltaTime);
            if (MainPlayerController.CurrentSelectedSpaceObject && (MainPlayerController.CurrentSelectedSpaceObject == this))
            {
                DockingFrameSprite.SetActive(true);
            }
            else
            {
                DockingFrameSprite.SetActive(false);
            }
        }
        //переключить светящиеся лампочки на станции
        if (Time.time >= _nextTimeForBeaconTriggerActive)
        {
            _nextTimeForBeaconTriggerActive = Time.time + _deltaForBeaconTriggerActive;
            foreach (var item in DockBeaconGroups)
            {
                item.SetNextBeaconForActive();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // The collider argument is not inspected. Entering sets the shared docking flag true and
        // leaving sets it false.
        MainPlayerController.IsDockingZone = true;
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        MainPlayerController.IsDockingZone = false;
    }

    /// <summary>
    /// Stations always offer unselect and dock.
    /// </summary>
    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.Dock
        };
    }

    #endregion

}
