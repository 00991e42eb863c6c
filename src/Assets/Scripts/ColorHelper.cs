/*
 * Central palette for client drawing. It holds colours for targeting, checks, hit numbers,
 * relations, map objects, equipment state and quick-bar icons, plus two lookups that pick a colour
 * from an item group or a standing value.
 */
using UnityEngine;

static class ColorHelper
{
    /// <summary>
    /// These are mutable statics, not constants, so assigning one changes the colour for every
    /// caller that reads it afterwards.
    /// </summary>
    internal static Color TargetColor = Color.green;
    internal static Color SelectObjectColor = Color.red;
    internal static Color LootRadiusColor = Color.blue;
    internal static Color CheckIsOkColor = Color.green;
    internal static Color CheckWarningColor = Color.yellow;
    internal static Color CheckErrorColor = Color.red;
    internal static Color HitColorDamage = Color.red;
    internal static Color HitColorHeal = Color.green;
    internal static Color HitColorEnergy = Color.yellow;
    internal static Color HitColorShield = Color.blue;
    /// <summary>
    /// Color32 converts to Color by dividing each channel by 255, giving about (0.29, 0.23, 0.68,
    /// 1).
    /// </summary>
    internal static Color HitColorFuel = new Color32(75, 58, 174,255);
    internal static Color FleetColor = Color.magenta;
    internal static Color CorporationColor = Color.green;
    internal static Color AllianceColor = Color.green;
    internal static Color NeutralColor = Color.gray;
    internal static Color EnemyColor = Color.red;
    internal static Color CurrentMapObject = Color.green;
    internal static Color SelectedMapObject = Color.white;
    internal static Color EquipmentStateOk = new Color32 (0, 189,87, 255);
    internal static Color EquipmentStateError = Color.red;
    internal static Color FastIconUnselectColor_icon = Color.white;
    internal static Color FastIconSelectColor_icon = new Color32(255, 255,57, 255);
    internal static Color FastIconUnselectColor = new Color32(50, 255, 251, 255);
    internal static Color FastIconSelectColor = new Color32(226, 255, 0, 255);
    internal static Color FastIconDisabledColor = new Color32(50, 13, 0, 255);


    /// <summary>
    /// Colours four of the five groups that ClientEquipmentHelper treats as laser-type; TractorBeam
    /// and every other group get white.
    /// </summary>
    internal static Color GetColorForLaserTypeEquipmentLine(SqlAdapter.ItemGroupEnum itemGroup)
    {
        switch (itemGroup)
        {
            case SqlAdapter.ItemGroupEnum.LaserWeapon:
                return Color.red;
            case SqlAdapter.ItemGroupEnum.MinerLaser:
                return Color.yellow;
            case SqlAdapter.ItemGroupEnum.SupportShieldRecharger:
                return Color.green;
            case SqlAdapter.ItemGroupEnum.ShieldDisruptor:
                return Color.blue;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Standing 3, 2 and 1 map to fleet, corporation and alliance, and -1 to enemy. Every other
    /// value, such as 0, -2 or 4, gets the neutral colour. Corporation and alliance are both green
    /// unless reassigned.
    /// </summary>
    internal static Color GetColorByStanding(int standing)
    {
        switch (standing)
        {
            case 3:
                return FleetColor;
            case 2:
                return CorporationColor;
            case 1:
                return AllianceColor;
            case -1:
                return EnemyColor;
            default:
                return NeutralColor;
        }
    }
}
