namespace SqlAdapter
{
    /// <summary>
    /// Вид условия ветки диалога (значения приходят с сервера).
    /// </summary>
    public enum DialogConditionType
    {
    }
}
