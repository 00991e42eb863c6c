/// <summary>
/// Plain data holder pairing two integer system values, SystemA and SystemB.
/// </summary>
public class SystemsRefLine
{
    public int SystemA;
    public int SystemB;
}
