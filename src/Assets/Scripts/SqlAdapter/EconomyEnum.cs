namespace SqlAdapter
{
    /// <summary>
    /// Экономика станции или звездной системы (значения приходят из данных карты).
    /// </summary>
    public enum EconomyEnum
    {
    }
}
