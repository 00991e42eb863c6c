/// <summary>
/// Вид записи в списке изменений версии.
/// </summary>
public enum AboutVersionRecordType
{
    Plus,
    Update,
    Repair
}
