using System.Collections.Generic;

/// <summary>
/// Сохраненный маршрут персонажа: номера звездных систем.
/// </summary>
public class CharacterRoute
{
    public string CharacterName;

    /// <summary>
    /// Star system numbers that make up the saved route of the named character.
    /// </summary>
    public List<int> Route;
}
