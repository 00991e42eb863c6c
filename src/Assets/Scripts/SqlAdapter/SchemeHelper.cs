/*
 * Production helpers for stations: build the line list, look up a line by type, compute production
 * time, and find how many items storage can feed into a scheme. That last figure takes, for each
 * scheme element with a positive count, the stored amount divided by the count, and returns the
 * smallest.
 */
using System.Collections.Generic;
using System.Linq;

namespace SqlAdapter
{
	public static class SchemeHelper
	{
		/// <summary>
		/// The result is five lines, Line1 to Line5, each with LineCount 5, for every station;
		/// ProductionEndDateTimeList stays null.
		/// </summary>
		public static List<ProductionLine> GetAllProductionLineByStation(Station station)
		{
			List<ProductionLine> result = new List<ProductionLine>();
			var economy = station.PrimaryEconomy;

			ProductionLine line = new ProductionLine(){LineType = ProductionLineType.Line1, LineCount = 5};
			result.Add(line);

			line = new ProductionLine(){LineType = ProductionLineType.Line2, LineCount = 5};
			result.Add(line);

			line = new ProductionLine(){LineType = ProductionLineType.Line3, LineCount = 5};
			result.Add(line);

			line = new ProductionLine(){LineType = ProductionLineType.Line4, LineCount = 5};
			result.Add(line);

			line = new ProductionLine(){LineType = ProductionLineType.Line5, LineCount = 5};
			result.Add(line);

			return result;
		}

		/// <summary>
		/// Returns null when no line has that type.
		/// </summary>
		public static ProductionLine GetProductionLineByType(List<ProductionLine> allLines, ProductionLineType lineType)
		{
			return allLines.FirstOrDefault(l => l.LineType == lineType);
		}

		/// <summary>
		/// TimeNeed per item times count: TimeNeed 30 and count 4 give 120.
		/// </summary>
		public static int GetCountOfSecForProduction(ProductionScheme scheme, int count)
		{
			return scheme.TimeNeed * count;
		}

		public static int GetMaxItemForStartProductionByStorageSource(ProductionScheme currentSelectedScheme, List<CommonItem> currentStationStorage)
		{
			// -1 marks elements the scheme does not use, so they drop out before the minimum; with
			// no used elements the result is 0.
			var counts = new List<int>(){-1, -1, -1, -1, -1};

			if (currentSelectedScheme.Element1Count > 0)
			{
				counts[0] = GetMaxCountByOneSourceFromStorage(currentSelectedScheme.Element1Name,
					currentSelectedScheme.Element1Count, currentStationStorage);
			}

			if (currentSelectedScheme.Element2Count > 0)
			{
				counts[1] = GetMaxCountByOneSourceFromStorage(currentSelectedScheme.Element2Name,
					currentSelectedScheme.Element2Count, currentStationStorage);
			}

			if (currentSelectedScheme.Element3Count > 0)
			{
				counts[2] = GetMaxCountByOneSourceFromStorage(currentSelectedScheme.Element3Name,
					currentSelectedScheme.Element3Count, currentStationStorage);
			}

			if (currentSelectedScheme.Element4Count > 0)
			{
				counts[3] = GetMaxCountByOneSourceFromStorage(currentSelectedScheme.Element4Name,
					currentSelectedScheme.Element4Count, currentStationStorage);
			}

			if (currentSelectedScheme.Element5Count > 0)
			{
				counts[4] = GetMaxCountByOneSourceFromStorage(currentSelectedScheme.Element5Name,
					currentSelectedScheme.Element5Count, currentStationStorage);
			}

			// Element1 needing 3 with 10 stored gives 3, Element2 needing 2 with 5 stored gives 2,
			// so 2 items can start.
			var resultCounts = counts.Where(i => i >= 0);
			
			return resultCounts.Any() ? resultCounts.Min() : 0;
		}

		/// <summary>
		/// Sums every storage entry with that name and uses integer division: 7 stored for 3 needed
		/// gives 2. The caller passes only positive sourceCount.
		/// </summary>
		private static int GetMaxCountByOneSourceFromStorage(string sourceItemName, int sourceCount, List<CommonItem> currentStationStorage)
		{
			int resultCount = 0;

			foreach (CommonItem singleSourceItem in currentStationStorage.Where(s => s.ItemName == sourceItemName))
			{
				resultCount += singleSourceItem.Count;
			}

			return resultCount/sourceCount;
		}
	}
}
