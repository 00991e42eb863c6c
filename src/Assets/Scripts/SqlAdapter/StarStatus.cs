namespace SqlAdapter
{
    /// <summary>
    /// Статус звездной системы (значения приходят из данных карты).
    /// </summary>
    public enum StarStatus
    {
    }
}
