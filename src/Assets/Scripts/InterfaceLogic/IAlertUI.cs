/// <summary>
/// Отметка окон-диалогов поверх основного интерфейса.
/// </summary>
internal interface IAlertUI
{
}
