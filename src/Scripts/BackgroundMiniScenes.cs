using System.Collections.Generic;

/// <summary>
/// Фоновые сценки с кораблями в меню (вход, регистрация, выбор персонажа).
/// </summary>
internal static class BackgroundMiniScenes
{
    internal enum BackgroundSceneType
    {
        None
    }

    /// <summary>
    /// Часть имени корабля фоновой сценки: такие корабли без указателей.
    /// </summary>
    internal const string SCENE_SHIP_NAME = "#scene_ship#";

    internal static BackgroundSceneType SceneType = BackgroundSceneType.None;

    internal static List<GameStateEnum> GameStatesWithMiniScenes = new List<GameStateEnum>
    {
        GameStateEnum.Login,
        GameStateEnum.Registration,
        GameStateEnum.SettingsFromLogin,
        GameStateEnum.SelectCharacterMenu,
        GameStateEnum.SettingsFromSelectCharacterMenu
    };
}
