using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// Основа объектов в космосе, которые можно выбрать: корабли, станции, обломки, контейнеры, астероиды, маяки.
/// </summary>
internal class BasicSpaceObject : MonoBehaviour
{
    /// <summary>
    /// Эффект сканирования объекта (необязательный).
    /// </summary>
    [SerializeField]
    private GameObject _scanEffect;

    private const float ScanEffectDuration = 1f;

    private float _scanEffectFinishTime;

    /// <summary>
    /// Данные объекта с сервера (обломок, контейнер, астероид, маяк).
    /// </summary>
    internal BaseInstanceSpaceObject ThisObject;

    internal SpaceObjectType ObjectType;

    internal TargetPointerUILogic TargetPointer;

    protected void BaseOnEnable()
    {
        _scanEffectFinishTime = 0;
        if (_scanEffect != null)
        {
            _scanEffect.SetActive(false);
        }
    }

    protected void BaseUpdate()
    {
        if (TargetPointer != null)
        {
            TargetPointer.CheckVisibilityState();
        }

        if (_scanEffect != null && _scanEffect.activeSelf && Time.time >= _scanEffectFinishTime)
        {
            _scanEffect.SetActive(false);
        }
    }

    internal void StartScanEffect()
    {
        _scanEffectFinishTime = Time.time + ScanEffectDuration;
        if (_scanEffect != null)
        {
            _scanEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Возможные действия игрока с объектом.
    /// </summary>
    internal virtual List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum> { FunctionTypeEnum.Unselect };
    }
}
