/// <summary>
/// Автоматический сценарий корабля игрока. Empty и EmptyState - корабль управляется игроком.
/// </summary>
internal enum ShipScriptStateEnum
{
    Empty = 0,
    EmptyState = Empty,
    FlyToStation = 1,
    FlyFromStation = 2,
    WaitingAnswerFromServer = 3
}
