/*
 * Declares the shared vocabulary of the SqlAdapter namespace. Enumerations give states, categories
 * and types fixed integers, and two interfaces describe item data and a data source. Nothing here
 * has behavior; other code works against these contracts and values. Every enum member carries an
 * explicit number, so reordering or inserting members in the source leaves existing values
 * unchanged. Renumbering a member, however, changes which member any previously saved integer maps
 * to.
 */
namespace SqlAdapter
{
    /// <summary>
    /// Values run from 0 to 28 without gaps. An unassigned HangarState field reads as Empty, since
    /// 0 is the default of any enum.
    /// </summary>
    public enum HangarState
    {
        Empty = 0,
        PlatformPositionToN = 1,
        PlatformPositionToN_forUndock = 2,
        PlatformPositionToS = 3,
        WarpTextVisible = 4,
        WarpTextHide = 5,
        HatchOpen = 6,
        HatchClose = 7,
        InstHatchOpen = 8,
        InstHatchClose = 9,
        InstShipUpdate = 10,
        InstPlatformPositionN = 11,
        InstPlatformPositionS = 12,
        InstRotatePlatformToS = 13,
        InstRotatePlatformToN = 14,
        RotatePlatformToN = 15,
        CargoPlus = 16,
        CargoMinus = 17,
        EquipmentPlus = 18,
        /// <summary>
        /// The numbered variants sit directly after their unnumbered form: EquipmentPlus is 18 and
        /// EquipmentPlus1 to EquipmentPlus3 are 19 to 21, while EquipmentMinus is 22 and
        /// EquipmentMinus1 to EquipmentMinus3 are 23 to 25.
        /// </summary>
        EquipmentPlus1 = 19,
        EquipmentPlus2 = 20,
        EquipmentPlus3 = 21,
        EquipmentMinus = 22,
        EquipmentMinus1 = 23,
        EquipmentMinus2 = 24,
        EquipmentMinus3 = 25,
        ToStorage = 26,
        FromStorage = 27,
        NewDialogChecking = 28,
    }
    /// <summary>
    /// All three properties have setters, so every implementer must let name, count and hit points
    /// be changed after construction.
    /// </summary>
    public interface ICommonItem
    {
        string ItemName { get; set; }
        int Count { get; set; }
        int CurrentHP { get; set; }
    }
    public interface IDataSource
    {
        /// <summary>
        /// Returns an Item looked up by its name string. The interface fixes nothing for an unknown
        /// or null name, so that case is left to each implementation.
        /// </summary>
        Item GetItemByItemName(string itemName);
        System.DateTime GetCurrentServerTime();
        /// <summary>
        /// Takes one DateTime and returns another. The contract says nothing about the Kind or time
        /// zone of either value.
        /// </summary>
        System.DateTime GetServerTime(System.DateTime dateTimeForConvert);
    }
    public enum InstanceBackgroundType
    {
        Empty = 0,
        Star = 1,
        PlanetOrMoon = 2,
        PlanetOrMoonAndAsteroidBelt = 3,
        AsteroidBelt = 4,
        Anomaly = 5,
    }
    /// <summary>
    /// Because Error is 0, an ItemGroupEnum field that was never assigned reads as Error rather
    /// than as a real group.
    /// </summary>
    public enum ItemGroupEnum
    {
        Error = 0,
        Ships = 1,
        Skills = 2,
        Schemes = 3,
        BaseResource = 4,
        Material = 5,
        Fuel = 6,
        Drive = 7,
        LifeSupportSystem = 8,
        Armor = 9,
        Sensor = 10,
        CPU = 11,
        CargoSlot = 12,
        EnergyGenerator = 13,
        FuelTank = 14,
        ShieldGenerator = 15,
        ShieldRecharger = 16,
        LaserWeapon = 17,
        MinerLaser = 18,
        SupportShieldRecharger = 19,
        TractorBeam = 20,
        Capacitor = 21,
        RigSlot = 22,
        WreckAnalyzer = 23,
        AsteroidScanner = 24,
        ShieldDisruptor = 25,
        Food = 26,
        Medications = 27,
        RepairComponents = 28,
        Cabin = 29,
        DataReader = 30,
        DeviceLauncher = 31,
        RocketLauncher = 32,
        HeatTrap = 33,
        HeatSeekingMissile = 34,
    }
    public enum MapInstanceType
    {
        Empty = 0,
        Star1 = 1,
        Star2 = 2,
        Planet1 = 3,
        Planet2 = 4,
        AsteroidBelt1 = 5,
        AsteroidBelt2 = 6,
    }
    public enum MessageEnum
    {
        WrongEmpty = 0,
        LoginError = 1,
        LoginExist = 2,
        BadChars = 3,
        BadPass2 = 4,
        BadPass = 5,
        ForgotPassword = 6,
        CharExist = 7,
        PenaltyOrBonus = 8,
        ContactEnter = 9,
        ContactExit = 10,
        LocalChat = 11,
        TimeOut = 12,
        Disconnected = 13,
        DockBadStanding = 14,
        ShipOnRepair = 15,
        MarketNotificationBuy = 16,
        MarketNotificationSell = 17,
        NewDockPlace = 18,
    }
    public enum MissionType
    {
        OtherMission = 0,
        DeliveryMission = 1,
        GetFromAnySource = 2,
        Passenger = 3,
    }
    public enum ModuleTargetingTypeEnum
    {
        Empty = 0,
        DamageToTarget = 1,
        SupportToTarget = 2,
    }
    public enum NewsType
    {
        Default = 0,
        Battle = 1,
        Trade = 2,
        Mining = 3,
        Tech = 4,
        Diplomatic = 5,
        Danger = 6,
        Building = 7,
    }
    public enum PenaltyAndBonusType
    {
        /// <summary>
        /// Only two members exist, and the default value 0 is the penalty rather than the bonus.
        /// </summary>
        ContainerAroundStationPenalty = 0,
        ContainerAroundStationBonus = 1,
    }
    public enum PhraseType
    {
        Empty = 0,
        Root = 1,
        Other = 2,
        BackOnDialogTree = 3,
        BackToRootOfDialogTree = 4,
        StartMissionList = 5,
        StartMission = 6,
        StartMissionToMany = 7,
        AcceptAndToRoot = 8,
        CancelAndToRoot = 9,
        CancelMissionList = 10,
        CancelMission = 11,
        FinishMissionList = 12,
        FinishMission = 13,
        AboutStation = 14,
        News = 15,
        AboutFraction = 16,
        Exit = 17,
    }
    public enum ProductionLineType
    {
        Empty = 0,
        Line1 = 1,
        Line2 = 2,
        Line3 = 3,
        Line4 = 4,
        Line5 = 5,
    }
    public enum SlotTypeEnum
    {
        /// <summary>
        /// Values fall into ranges. 1 to 9 are the numbered SlotS slots, 10 to 14 are weapon slots,
        /// 15 to 20 are single dedicated slots, and 0 is Empty.
        /// </summary>
        Empty = 0,
        SlotS1 = 1,
        SlotS2 = 2,
        SlotS3 = 3,
        SlotS4 = 4,
        SlotS5 = 5,
        SlotS6 = 6,
        SlotS7 = 7,
        SlotS8 = 8,
        SlotS9 = 9,
        Weapon1 = 10,
        Weapon2 = 11,
        Weapon3 = 12,
        Weapon4 = 13,
        Weapon5 = 14,
        RigSlot = 15,
        Drive = 16,
        Sensor = 17,
        LifeSupportSystem = 18,
        Armor = 19,
        CPU = 20,
    }
    /// <summary>
    /// There is no Empty member here, so the default value 0 is Drive. The numbering differs from
    /// SlotTypeEnum: Drive is 0 here but 16 there, and Armor is 6 here but 19 there. A plain cast
    /// between the two enums therefore gives the wrong member.
    /// </summary>
    public enum SlotTypeForView
    {
        Drive = 0,
        LifeSupportSystem = 1,
        Sensor = 2,
        CPU = 3,
        External = 4,
        Internal = 5,
        Armor = 6,
    }
    public enum SpaceObjectType
    {
        Empty = 0,
        PlayerShip = 1,
        MobShip = 2,
        Wreck = 3,
        Station = 4,
        Asteroid = 5,
        Rocket = 6,
        Container = 7,
        NavigationBeacon = 8,
    }
    /// <summary>
    /// O3 is 0 and so is the default. The numbers rise in the order listed, from the O classes
    /// through to M8 at 18.
    /// </summary>
    public enum StarType
    {
        O3 = 0,
        O5 = 1,
        O8 = 2,
        B0 = 3,
        B3 = 4,
        B5 = 5,
        B8 = 6,
        A0 = 7,
        A5 = 8,
        F0 = 9,
        F5 = 10,
        G0 = 11,
        G2 = 12,
        G5 = 13,
        K0 = 14,
        K5 = 15,
        M0 = 16,
        M5 = 17,
        M8 = 18,
    }
    /// <summary>
    /// The default value 0 is Analysis, not NoTarget, because NoTarget is 3. A freshly created
    /// field therefore reads as analysing rather than as having no target.
    /// </summary>
    public enum TargetState
    {
        Analysis = 0,
        Targeting = 1,
        Ready = 2,
        NoTarget = 3,
    }
}
