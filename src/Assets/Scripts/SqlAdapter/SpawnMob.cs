/*
 * Bundles a spawned mob's character, instance entry, ship, movement and targets; StateIndex,
 * IsUpdating and LastUpdatingTime are excluded from both database mapping and JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace SqlAdapter
{
	public class SpawnMob
	{
		public Character Character;
		public InstanceMob InstanceMob;
		public Ship Ship;
		public Move Move;
		public List<Target> Targets;
		
		[NotMapped]
		[JsonIgnore]
		public int StateIndex;
		[NotMapped]
		[JsonIgnore]
		public bool IsUpdating;
		[NotMapped]
		[JsonIgnore]
		public DateTime LastUpdatingTime;
	}
}
