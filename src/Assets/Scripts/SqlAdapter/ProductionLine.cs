/*
 * Holds a station production line and a production task; ProductionEndDateTimeList is null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace SqlAdapter
{
	public class ProductionLine
	{
		public ProductionLineType LineType;
		public int LineCount;
		public List<DateTime> ProductionEndDateTimeList;
	}

	public class ProductionTask
	{
		public string ResultItemName;
		public int Count;
		public int ProductionLineNumber;
	}
}
