/// <summary>
/// Режим каталога: дерево, поиск, найденные предметы.
/// </summary>
internal enum MarketStateEnum
{
    /// <summary>
    /// Hierarchy is the first member, so it is the default value of this type.
    /// </summary>
    Hierarchy,
    Find,
    FoundedItems
}
