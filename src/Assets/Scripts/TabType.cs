/// <summary>
/// Прежние вкладки (TextHelper.GetTabName).
/// </summary>
internal enum TabType
{
    /// <summary>
    /// GetTabName titles each member; an unlisted member shows TEXT_NOT_FOUND.
    /// </summary>
    Character,
    Skills,
    Pilots,
    MyContacts,
    ProductionLines,
    ProductionSchemes,
    CharacterProduction
}
