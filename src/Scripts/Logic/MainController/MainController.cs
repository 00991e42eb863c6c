using System.Collections.Generic;
using netAPP;
using SqlAdapter;

/// <summary>
/// Глобальное состояние клиента: режим игры, соединения, настройки, маршрут и общие константы.
/// </summary>
internal static class MainController
{
    internal static class State
    {
        /// <summary>
        /// Первый шаг шкалы загрузки (LoadingUI) после получения списка персонажей.
        /// </summary>
        internal const int SelectCharacterLoading = 1;
    }

    internal static GameStateEnum GameState = GameStateEnum.Login;

    internal static MapStateEnum MapState = MapStateEnum.Empty;

    internal static LoginServerClient LoginClient;

    internal static AppServerClient AppServerClient = new AppServerClient();

    internal static string CurrentIP = string.Empty;

    internal static bool IsValidVersion;

    internal static UserSettings UserSettings = new UserSettings();

    internal static List<AlertData> AlertList = new List<AlertData>();

    internal static bool AlertViewState;

    private static List<int> _route = new List<int>();

    /// <summary>
    /// Маршрут: номера звездных систем. Новый маршрут сохраняется в настройках пользователя (NeedSaveRoute).
    /// </summary>
    internal static List<int> Route
    {
        get { return _route; }
        set
        {
            _route = value;
            NeedSaveRoute = true;
        }
    }

    internal static bool NeedSaveRoute;

    internal static List<ItemHierarchy> MarketHierarchy = new List<ItemHierarchy>();

    internal static List<ItemHierarchy> SkillsHierarchy = new List<ItemHierarchy>();

    internal static List<ItemHierarchy> SchemesHierarchy = new List<ItemHierarchy>();

    internal static long MainTime;

    /// <summary>
    /// Скорость вращения рамки выделения (градусы в секунду).
    /// </summary>
    internal static float TargetFrameRotationVelocity = 45f;

    internal static float StationRotationVelocity = 2f;

    internal static float ContainerRotationVelocity = 15f;

    /// <summary>
    /// Доля цикла модуля, в которой рисуется его работа (луч и т.п.).
    /// </summary>
    internal static float ModuleWorkDelta = 0.1f;

    /// <summary>
    /// Пауза (в секундах) между обновлениями расстояния до станции.
    /// </summary>
    internal static float TimeToNextUIUpdateRangeToStation = 0.5f;

    /// <summary>
    /// Текущее время сервера в тиках DateTime.
    /// </summary>
    internal static long GetCurrentTimeTicks()
    {
        return DataSource.Source.GetCurrentServerTime().Ticks;
    }

    internal static void LogIn(string login, string pass)
    {
        MainDataModel.Login = new Login { Name = login, Pass = pass };
        LoginClient.send(CommandEnum.Login, MainDataModel.Login);
    }

    internal static void Registration(string login, string pass)
    {
        LoginClient.send(CommandEnum.Registration, new Login { Name = login, Pass = pass });
    }
}
