/*
 * Base for lootable space objects, adding owner names, loot items and the looting rules.
 */
using System.Collections.Generic;

namespace SqlAdapter
{
	public abstract class DraggableLoot : BaseInstanceSpaceObject
	{
		public string CharacterOwnerName = string.Empty;
		public string ShipOwnerName = string.Empty;
		public List<CommonItem> ItemsForLoot;
		public const float MaxLootRange = 1;

		/// <summary>
		/// True when the loot has no owner at all, or when both owner names match the caller's.
		/// </summary>
		public bool NotOtherOwner(string currentCharacterName, string currentShipName)
		{
			return (string.IsNullOrEmpty(CharacterOwnerName) && string.IsNullOrEmpty(ShipOwnerName)) ||
			       CharacterOwnerName == currentCharacterName && ShipOwnerName == currentShipName;
		}

		/// <summary>
		/// Inclusive: a distance of exactly 1 still allows looting.
		/// </summary>
		public bool RangeIsAvailableForLoot(double currentX, double currentY)
		{
			return MathHelper.GetDistanceBetweenTwoPoints(X, Y, currentX, currentY) <= MaxLootRange;
		}

		public abstract bool IsPulledByTractorBeam();
	}
}
