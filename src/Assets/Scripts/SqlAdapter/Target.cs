/*
 * Describes a targeted object, identified by type, names, station and object id, with its
 * targeting state and timing. TargetingStartTime is left out of JSON while TargetingFinishTime is
 * serialized.
 */
using Newtonsoft.Json;

namespace SqlAdapter
{
	public class Target
	{
		public Target()
		{}

		public Target(SpaceObjectType targetType, string characterName, string shipName, string stationName, int objectId)
		{
			TargetType = targetType;
			CharacterName = characterName;
			ShipName = shipName;
			StationName = stationName;
			ObjectId = objectId;
		}

		public string CharacterName;
		public string ShipName;
		public string StationName;

		public int ObjectId;

		public SpaceObjectType TargetType;

		public TargetState TargetState;
		[JsonIgnore]
		public long TargetingStartTime;
		public long TargetingFinishTime;
		public int TargetNumber;
		public int ViewType;
	}
}
