/// <summary>
/// Старая нумерация окон быстрой панели (номер кнопки, начиная с 1).
/// </summary>
internal enum UiList
{
    None = 1
}
