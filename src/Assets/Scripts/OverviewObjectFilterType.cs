/// <summary>
/// Фильтр списка объектов в обзоре.
/// </summary>
public enum OverviewObjectFilterType
{
    /// <summary>
    /// Filter buttons follow the order of _overviewFilterList in OverviewUIViewLogic, not the order
    /// of this enum.
    /// </summary>
    Ships,
    StationsAndOtherContstructions,
    Wrecks,
    Containers,
    Asteroids,
    Drones,
    RocketsAndDevices
}
