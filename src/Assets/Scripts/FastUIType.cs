/// <summary>
/// Окна быстрой панели и вкладки. Имя - название кнопки в сцене и иконки в Sprites/FastIcons.
/// </summary>
internal enum FastUIType
{
    /// <summary>
    /// Empty is the zero value, so an unassigned field reads as Empty.
    /// </summary>
    Empty,
    OpenMenu,
    CloseMenu,

    Maps,
    MapSolar,
    MapSystems,

    Equipment,
    ShipsCalculator,
    UndockCheck,
    Hangar,
    ShipAndDock,
    ShipAndCargoTabController,
    Cargo,
    Cabins,
    Storage,
    Container,
    Wreck,
    ContainerOrWreck,

    CharacterTabController,
    Character,
    Skills,
    Rating,
    Voting,

    Market,
    /// <summary>
    /// Aliases below share these values, so ToString() on them may return either name when matching
    /// a scene button or icon.
    /// </summary>
    MarketGoods,
    MarketOrders,
    MarketMyGoods,
    MarketMyOrders,
    // Имена вкладок рынка другого поколения: те же окна.
    TabMarketItems = MarketGoods,
    TabMarketOrders = MarketOrders,
    MyGoods = MarketMyGoods,
    MyOrders = MarketMyOrders,

    Production,
    ProductionAndSchemes = Production, // the same window: the menu opens it as Production, its tab names it ProductionAndSchemes

    Terminal,
    Contacts,
    AgentsAndMissionsTabController,
    Agents,
    Logbook,
    Dialog,
    Chat,

    Overview,
    Scanner,

    InfoDescription,
    InfoParameters,
    InfoNeedSkills,

    News,
    FAQ,
    FeedBack,
    Settings
}
