/// <summary>
/// Список сканера (имя приходит из кнопки интерфейса).
/// </summary>
internal enum TypeOfScannerList
{
    /// <summary>
    /// Values are matched by name against the interface button.
    /// </summary>
    LastScanner,
    Ships,
    Asteroids
}
