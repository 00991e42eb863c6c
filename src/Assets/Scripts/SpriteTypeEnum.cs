/// <summary>
/// Вид картинки: папка в Resources/Sprites (SpriteHelper).
/// </summary>
public enum SpriteTypeEnum
{
    /// <summary>
    /// Members have implicit values, so inserting one renumbers every member after it.
    /// </summary>
    Portrait,
    Ship,
    ExternalEquipment,
    Station,
    Equipment,
    Fraction,
    Characteristic,
    Specialty,
    Planets,
    Effects,
    FastIcon,
    Asteroid,
    BaseSource,
    Materials,
    OtherIcon,
    UI,
    Help,
    News,
    OtherGoods
}
