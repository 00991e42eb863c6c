namespace SqlAdapter
{
    /// <summary>
    /// Вид пояса астероидов локации (значения приходят из данных карты).
    /// </summary>
    public enum AsteroidBeltType
    {
    }
}
