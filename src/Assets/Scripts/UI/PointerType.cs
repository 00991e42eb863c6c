/// <summary>
/// Вид указателя на объект за краем экрана.
/// </summary>
internal enum PointerType
{
    Ship,
    Station,
    Wreck,
    EmptyWreck,
    Container,
    EmptyContainer,
    Asteroid,
    EmptyAsteroid
}
