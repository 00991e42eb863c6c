/// <summary>
/// Состояние клиента.
/// </summary>
internal enum GameStateEnum
{
    /// <summary>
    /// MainController.GameState starts at Login, not at Undefined.
    /// </summary>
    Undefined,
    /// <summary>
    /// The five states from here through SettingsFromSelectCharacterMenu show the background
    /// mini-scenes.
    /// </summary>
    Login,
    Registration,
    SettingsFromLogin,
    SelectCharacterMenu,
    SettingsFromSelectCharacterMenu,
    GameOnStation,
    GameOnSpace,
    GameFromSpaceToStation,
    SelfDestruct,
    SelfDestructFade,
    LifeSavingOnSpace,
    LifeSavingOnStation
}
