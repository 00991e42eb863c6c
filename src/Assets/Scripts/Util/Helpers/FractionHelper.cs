/// <summary>
/// Maps faction names to fixed values: one exact name counts as an enemy, and three English names
/// map to IDs, with any other name returning 0.
/// </summary>
class FractionHelper
{
    internal static bool IsEnemyByFractionName(string fractionName)
    {
        return fractionName == "Пираты";
    }

    internal static int GetFractionIdByName(string fractionName)
    {
        switch (fractionName)
        {
            case "Republic":
                return 1;
            case "Federation":
                return 4;
            case "Pirates":
                return 5;
            default:
                return 0;
        }
    }

}
