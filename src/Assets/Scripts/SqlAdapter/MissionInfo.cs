/*
 * Describes a mission: its type, the item and count involved, and origin and destination agents,
 * systems, instances and stations. StationFrom is left out of JSON, while StationTo is serialized.
 */
using System;
using Newtonsoft.Json;

namespace SqlAdapter
{
    public class MissionInfo
    {
		public Int64 TreeId { get; set; }
		public string CharacterName { get; set; }

        public MissionType MissionType { get; set; }
        public string Item { get; set; }
        public int Count { get; set; }

        public Agent AgentFrom { get; set; }
        public int SystemIdFrom { get; set; }
        public int InstanceIdFrom { get; set; }//Instance From
		[JsonIgnore]
		public string StationFrom { get; set; }

		public Agent AgentTo { get; set; }
        public int SystemIdTo { get; set; }
        public int InstanceIdTo { get; set; }//Instance To
		public string StationTo { get; set; }
		
		public DateTime LastValidTimeOfStart { get; set; }	
    }
}
