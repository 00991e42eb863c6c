/// <summary>
/// Список кораблей.
/// </summary>
internal enum ShipListType
{
    /// <summary>
    /// Only value; every switch over this type falls back to hangar behaviour.
    /// </summary>
    CurrentUserHangar
}
