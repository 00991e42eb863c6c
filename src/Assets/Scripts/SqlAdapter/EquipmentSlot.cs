/*
 * Describes one ship slot and the item fitted in it.
 */
using System;

namespace SqlAdapter
{
	public class EquipmentSlot
	{
		public Item Item;
		public SlotTypeEnum SlotType;
		public int SlotSize;
		public int SlotId;
		public bool IsActiveNow;
		public long LastModuleUpdateTime;

		/// <summary>
		/// Ignores itemName and returns 10 seconds in ticks, 100,000,000.
		/// </summary>
		public static long GetCooldownTime(string itemName)
		{
			return 10*TimeSpan.TicksPerSecond;
		}
	}
}
