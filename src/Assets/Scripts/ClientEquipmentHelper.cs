/*
 * Sorts item groups into how an active module's effect is drawn: as a beam line, as a scanner
 * effect, or neither.
 */
using SqlAdapter;
using UnityEngine;

static class ClientEquipmentHelper
{
    internal enum ModuleEffectDrawType
    {
        Other,
        IsLaserTypeOfModuleActive,
        IsScanerTypeOfModuleActive,
    }

    /// <summary>
    /// Groups that share a case fall through to one return. Any group not listed gets Other,
    /// including groups added to ItemGroupEnum later.
    /// </summary>
    public static ModuleEffectDrawType GetTypeOfModuleActive(ItemGroupEnum group)
    {
        switch (group)
        {
            case ItemGroupEnum.LaserWeapon:
            case ItemGroupEnum.MinerLaser:
            case ItemGroupEnum.SupportShieldRecharger:
            case ItemGroupEnum.TractorBeam:
            case ItemGroupEnum.ShieldDisruptor:
                return ModuleEffectDrawType.IsLaserTypeOfModuleActive;
            case ItemGroupEnum.WreckAnalyzer:
            case ItemGroupEnum.AsteroidScanner:
            case ItemGroupEnum.DataReader:
                return ModuleEffectDrawType.IsScanerTypeOfModuleActive;
            default:
                return ModuleEffectDrawType.Other;
        }
    }
}
