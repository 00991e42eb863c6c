/// <summary>
/// Действия с выбранным объектом в космосе. Имя - иконка в Sprites/FastIcons.
/// </summary>
internal enum FunctionTypeEnum
{
    /// <summary>
    /// Passed with module slots, whose content comes from equipment rather than a function.
    /// </summary>
    Empty,
    Unselect,
    Target,
    Untarget,
    Dock,
    Loot,
    OpenOverview,
    ModuleStartWork,
    ModuleStopWork,
    InviteToWing,
    RemoveFromWing,
    ConnectWithTerminal_TEst
}
