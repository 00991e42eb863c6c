/// <summary>
/// Вид контакта.
/// </summary>
public enum ContactType
{
    Pilots,
    MyContacts,
    Agents,
    Passengers,
    EmptyCabin
}
