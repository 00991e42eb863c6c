/*
 * Wreck is lootable ship debris, holding cargo in ItemsForLoot and fitted items in EquipmentItems.
 * GetWreckWithContent always builds a new Wreck that carries the basic and display fields and,
 * depending on WreckContentStatus, at most one of the two content lists. GetWrecksWithContent maps
 * a whole list the same way, in order.
 */
using System.Collections.Generic;

namespace SqlAdapter
{
	public class Wreck : DraggableLoot
	{
		public string ShipType;
		public int ViewType;
		public double Rotate;
		public int WreckStatus;
		public List<Item> EquipmentItems;

		/// <summary>
		/// Chooses which content a copy carries; WreckStatus is a separate int field and is copied
		/// as is.
		/// </summary>
		public enum WreckContentStatus
		{
			WithoutContent = 0,
			WithCargo = 1,
			WithEquipment = 2,
		}

		public Wreck GetWreckWithContent(WreckContentStatus contentStatus)
		{
			// WithCargo shares the same ItemsForLoot list instead of copying its items, and keeps
			// the owner names.
			if (contentStatus == WreckContentStatus.WithCargo)
			{
				return new Wreck()
				       {
					       Id = Id,
					       CharacterName = CharacterName,
					       IsNewObject = IsNewObject,
					       Rotate = Rotate,
					       ShipName = ShipName,
					       ShipType = ShipType,
					       ViewType = ViewType,
					       WithGameObject = WithGameObject,
					       WreckStatus = WreckStatus,
					       X = X,
					       Y = Y,
					       ShipOwnerName = ShipOwnerName,
					       CharacterOwnerName = CharacterOwnerName,
					       ItemsForLoot = ItemsForLoot
				       };
			}
			else if (contentStatus == WreckContentStatus.WithEquipment)
			{
				// WithEquipment shares EquipmentItems and the owner names and leaves ItemsForLoot
				// null.
				return new Wreck()
				       {
					       Id = Id,
					       CharacterName = CharacterName,
					       IsNewObject = IsNewObject,
					       Rotate = Rotate,
					       ShipName = ShipName,
					       ShipType = ShipType,
					       ViewType = ViewType,
					       WithGameObject = WithGameObject,
					       WreckStatus = WreckStatus,
					       X = X,
					       Y = Y,
					       ShipOwnerName = ShipOwnerName,
					       CharacterOwnerName = CharacterOwnerName,
					       EquipmentItems = EquipmentItems
				       };
			}
			else
			{
				// Any other value, including WithoutContent, carries no content and leaves the
				// owner names at their empty defaults.
				return new Wreck()
				       {
					       Id = Id,
					       CharacterName = CharacterName,
					       IsNewObject = IsNewObject,
					       Rotate = Rotate,
					       ShipName = ShipName,
					       ShipType = ShipType,
					       ViewType = ViewType,
					       WithGameObject = WithGameObject,
					       WreckStatus = WreckStatus,
					       X = X,
					       Y = Y
				       };
			}
		}

		public static List<Wreck> GetWrecksWithContent(List<Wreck> wrecks, WreckContentStatus contentStatus)
		{
			List<Wreck> resultWrecks = new List<Wreck>();
			foreach (Wreck wreck in wrecks)
			{
				resultWrecks.Add(wreck.GetWreckWithContent(contentStatus));
			}

			return resultWrecks;
		}

		public override bool IsPulledByTractorBeam()
		{
			return false;
		}
	}
}
