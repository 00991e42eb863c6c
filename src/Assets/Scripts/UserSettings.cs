using System.Collections.Generic;

/// <summary>
/// Настройки пользователя (UserSettingsData.json).
/// </summary>
public class UserSettings
{
    /// <summary>
    /// Адрес сервера авторизации "host:port".
    /// </summary>
    public string IP;

    public string Login;

    /// <summary>
    /// Пароль.
    /// </summary>
    public string Key;

    /// <summary>
    /// Версия клиента, о которой пользователь уже знает.
    /// </summary>
    public string PrevVersion;

    /// <summary>
    /// Starts as an empty list, not null, so routes can be added without a null check.
    /// </summary>
    public List<CharacterRoute> RoutesOfCharacters = new List<CharacterRoute>();
}
