/*
 * Groups a character's ship with the equipment slots to update.
 */
using System.Collections.Generic;

namespace SqlAdapter
{
	public class ModulesWithTarget
	{
		public string CharacterName;
		public string ShipName;
		public List<ShipEquipment> SlotsForUpdate;
	}
}
