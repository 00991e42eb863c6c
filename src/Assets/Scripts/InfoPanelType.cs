/// <summary>
/// Что показывает информационная панель.
/// </summary>
internal enum InfoPanelType
{
    /// <summary>
    /// Skill makes InfoPanelUI cut the object name at the first '#'.
    /// </summary>
    Item,
    Ship,
    Skill
}
