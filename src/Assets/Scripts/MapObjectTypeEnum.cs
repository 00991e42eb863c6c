/// <summary>
/// Вид объекта на карте системы.
/// </summary>
internal enum MapObjectTypeEnum
{
    /// <summary>
    /// Declaration order sets the values: Planet is 0 and PlanetWithStation is 1.
    /// </summary>
    Planet,
    PlanetWithStation
}
