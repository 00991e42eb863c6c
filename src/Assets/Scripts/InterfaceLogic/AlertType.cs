/// <summary>
/// Вид окна сообщения.
/// </summary>
public enum AlertType
{
    AlertOk,
    AlertYesNo,
    AlertTextYesCancel
}
