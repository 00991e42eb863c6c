/*
 * Holds a ship's current armor, shield, energy and fuel, and its target list.
 */
using System.Collections.Generic;

namespace SqlAdapter
{
	public class ShipCurrentValues
	{
		public string CharacterName;
		public string ShipName;
		public int CurrentArmor;
		public int CurrentShield;
		public int CurrentEnergy;
		public int CurrentFuel;
		public List<Target> Targets = new List<Target>();
	}
}
