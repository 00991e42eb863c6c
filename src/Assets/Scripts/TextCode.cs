/// <summary>
/// Тексты диалогов: ключи Resources/Text/Dialogs.
/// </summary>
public enum TextCode
{
    /// <summary>
    /// Each member has an explicit number, so inserting or reordering members keeps existing
    /// values; Empty is zero, an unset field's default.
    /// </summary>
    Empty = 0,
    SorryDontNow = 1,
    DeliveryMission = 2,
    ItemFoundMission = 3,
    PassengerMission = 4,
    TAG_MISSION_STATION_FAIL = 5,
    TAG_MISSION_ITEM_COUNT_FAIL = 6,
    AgentGreeting = 7,
    AskForMission = 8,
    TakeMission = 9,
    MissionTaken = 10,
    HandInMission = 11,
    MissionDone = 12,
    Goodbye = 13
}
