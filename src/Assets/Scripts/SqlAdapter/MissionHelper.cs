/*
 * Checks and completes missions against station storage. GetMissionTagText turns a failure code
 * into display text. IsReadyForFinishOnlyCheckOrFinish either only checks a delivery mission or
 * also removes the delivered items from the matching storage rows of db.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlAdapter
{
	public static class MissionHelper
	{
		/// <summary>
		/// TAG_MISSION_STATION_FAIL fills {0} with StationTo; TAG_MISSION_ITEM_COUNT_FAIL fills {0}
		/// with Item and {1} with Count; other codes return textFormat unchanged.
		/// </summary>
		public static string GetMissionTagText(TextCode tagCode, string textFormat, MissionInfo mission)
		{
			switch (tagCode)
			{
				case TextCode.TAG_MISSION_STATION_FAIL:
					return string.Format(textFormat, mission.StationTo);
				case TextCode.TAG_MISSION_ITEM_COUNT_FAIL:
					return string.Format(textFormat, mission.Item, mission.Count);
				default:
					return textFormat;
			}
		}

		public static TextCode IsReadyForFinishOnlyCheckOrFinish(MissionInfo mission, Station currentStation, NetEntities db, bool onlyCheck, string characterName)
		{
			switch (mission.MissionType)
			{
				case MissionType.DeliveryMission:
				case MissionType.GetFromAnySource:
					if (mission.StationTo != currentStation.StationName)
					{
						return TextCode.TAG_MISSION_STATION_FAIL;
					}
					
					var itemsStorage = (from st in db.Storage
						where st.CharacterName == characterName && st.StationName == currentStation.StationName && st.ItemName == mission.Item
						select st).ToList();

					if (itemsStorage.Count > 0)
					{
						int needCount = 0;
						bool storageIsFind = false;
						// Rows are summed in query order until the total reaches mission.Count.
						foreach (var ist in itemsStorage)
						{
							needCount += ist.Count;
							
							if (needCount >= mission.Count)
							{
								if (onlyCheck)
								{
									return TextCode.Empty;
								}
								else //На финише, когда нужно убрать итемы
								{
									storageIsFind = true;
									break;
								}
							}
						}

						if (storageIsFind)
						{
							// Removal walks rows from the front: for Count 10 and rows of 4 and 8,
							// the first is emptied and removed and the second drops to 2 and
							// stays. Rows are changed on db without a save call here, so the
							// caller decides when to persist.
							needCount = 0;
							while (needCount < mission.Count && itemsStorage.Count > 0)
							{
								int itemNeedCount = (mission.Count - needCount);
								if (itemsStorage[0].Count > itemNeedCount)
								{
									needCount += itemNeedCount;
									itemsStorage[0].Count -= itemNeedCount;
								}
								else
								{
									needCount += itemsStorage[0].Count;
									itemsStorage[0].Count = 0;
								}
								
								if (itemsStorage[0].Count == 0)
								{
									db.Storage.Remove(itemsStorage[0]);
									itemsStorage.RemoveAt(0);
								}
							}

							return TextCode.Empty;
						}
					}

					// Reached when no rows match or their total is below mission.Count.
					return TextCode.TAG_MISSION_ITEM_COUNT_FAIL;
				
				// Passenger missions, like unknown types, end with SorryDontNow.
				case MissionType.Passenger:
				break;
				
				default:
					return TextCode.SorryDontNow;
			}

			return TextCode.SorryDontNow;
		}
	}
}
