/*
 * Orders items ordinally by the name text before the first '#'; on a tie, by the numbers after the
 * last '#' when both parse, otherwise by the whole name.
 */
using System.Collections.Generic;
using SqlAdapter;

/// <summary>
/// Порядок навыков в каталоге: по названию, затем по уровню ("Название#Skills#Уровень").
/// </summary>
internal class MarketItemComparer : IComparer<Item>
{
    public int Compare(Item x, Item y)
    {
        var xParts = x.Name.Split('#');
        var yParts = y.Name.Split('#');

        int result = string.CompareOrdinal(xParts[0], yParts[0]);
        if (result != 0)
        {
            return result;
        }

        int xLevel;
        int yLevel;
        // Example: "A#Skills#2" before "A#Skills#10", since 2 < 10, though plain ordinal text
        // would put "10" first.
        if (int.TryParse(xParts[xParts.Length - 1], out xLevel) && int.TryParse(yParts[yParts.Length - 1], out yLevel))
        {
            return xLevel.CompareTo(yLevel);
        }

        return string.CompareOrdinal(x.Name, y.Name);
    }
}
