/// <summary>
/// Открытая карта. Empty и Undefined - карта закрыта (вид космоса или станции).
/// </summary>
internal enum MapStateEnum
{
    Empty = 0,
    Undefined = Empty,
    SolarMap = 1,
    SystemsMap = 2
}
