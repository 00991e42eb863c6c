/*
 * Supplies the game's user-visible Russian text. Most methods are switch lookups from game enums
 * or small integers to fixed strings, and they fall back to TEXT_NOT_FOUND for values they do not
 * list. A few read shared game state instead and compose it into market, mission, dock and rating
 * text: the dialog and UI dictionaries on MainObjectScript; stations, star systems and the current
 * character on MainDataModel; and the server clock through SqlAdapter.DataSource. Several builders
 * chain: GetSlotUIText feeds GetSlotText, which uses GetNameOfItemGroupForMarket and
 * GetParameterTextForInfoPanel, and the order and mission texts both go through the station and
 * location name lookups. Random character names and loading hints are drawn with
 * UnityEngine.Random from static lists held by the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Вспомогательный класс для быстрого получения необходимого текста.
/// </summary>
internal class TextHelper
{
    #region Константы

    /// <summary>
    /// Если не найден текст - этот текст выдаем вместо ошибки.
    /// </summary>
    internal const string TEXT_NOT_FOUND = "<text not found>";

    /// <summary>
    /// Количество имен для стартового мира.
    /// </summary>
    internal const int NameCount = 8;

    /// <summary>
    /// Количество вторых имен для стартового мира.
    /// </summary>
    internal const int SecondNameCount = 14;

    #endregion

    #region Вспомогательные переменные

    /// <summary>
    /// Список вторых имен.
    /// </summary>
    private static List<string> _secondNameList = new List<string>();

    /// <summary>
    /// Список имен.
    /// </summary>
    private static List<string> _nameList = new List<string>()
    {
        "Mohamed",
        "Youssef",
        "Ahmed",
        "Mahmoud",
        "Mustafa",
        "Yassin",
        "Taha",
        "Khaled",
        "Hamza",
        "Bilal",
        "Ibrahim",
        "Hassan",
        "Hussein",
        "Karim",
        "Tareq",
        "Abdel-Rahman",
        "Ali",
        "Omar",
        "Halim",
        "Murad",
        "Selim",
        "Abdallah",
        "Abdelkader",
        "Rachid",
        "Said",
        "Brahim",
        "Djamel",
        "Peter",
        "Pierre",
        "George",
        "John",
        "Mina",
        "Beshoi",
        "Kirollos",
        "Mark",
        "Fadi",
        "Habib",
        "Manuel",
        "Juan",
        "Antonio",
        "Jose",
        "Hamza",
        "Ibrahim",
        "Khaled",
        "Mamadou",
        "Moussa",
        "Mahamadou",
        "Adama",
        "Bakary",
        "Abdoulaye",
        "Modibo",
        "Oumar",
        "Sekou",
        "Souleymane",
        "Mustapha",
        "Abdel-Salam",
        "Junior",
        "Blessing",
        "Gift",
        "Bandile",
        "Prince",
        "Siyabonga",
        "Melokuhle",
        "Lethabo",
        "Banele",
        "Samkelo",
        "Mehdi",
    };

    /// <summary>
    /// Список подсказок.
    /// </summary>
    private static List<string> _hintList = new List<string>()
    {
        "Перед вылетом не забывайте заправлять топливные баки корабля.",
        "Когда берете задание - обращайте внимание на максимальный срок его выполнения. Если срок будет превышен - задание автоматически будет провалено.",
        "На боевые миссии лучше всего вылетать на полностью подготовленном к бою корабле.",
        "Используйте проектировщик кораблей, чтобы рассмотреть различные варианты комбинаций корпусов и оборудования. Так вы можете обдумать нужную конфигурацию корабля не прибегая к тратам.",
    };

    #endregion

    #region Для текста-предыстории

    /// <summary>
    /// Общий заголовок для выбора предыстории.
    /// </summary>
    private static string PREHISTORY = "Предыстория:\n";

    /// <summary>
    /// Общий заголовок для описания бонусов предыстории.
    /// </summary>
    private static string STARTING_BONUSES = "\n\nСтартовые бонусы от предыстории:\n";

    /// <summary>
    /// Основная часть для описания стартовой суммы денег.
    /// </summary>
    private static string LOW_START_CREDIT_COUNT = "Практически без стартовой суммы денег на счете. ";

    /// <summary>
    /// Основная часть для описания стартовой суммы денег.
    /// </summary>
    private static string MEDIUM_START_CREDIT_COUNT = "Хорошая стартовая сумма денег на счете. ";

    /// <summary>
    /// Основная часть для описания стартовой суммы денег.
    /// </summary>
    private static string HIGH_START_CREDIT_COUNT = "Большая стартовая сумма денег на счете. ";

    #endregion

    #region Методы

    #region Изменяемые

    #region Текстовые значения

    /// <summary>
    /// Текст диалогового окна по ключу.
    /// </summary>
    /// <param name="key">Ключ в словаре.</param>
    /// <returns>Необходимый текст.</returns>
    internal static string GetDialogTextById(TextCode key)
    {
        // The name of the TextCode member is the dictionary key, so renaming a member changes
        // which entry is looked up. Any failure in the lookup, a missing key included, is caught
        // and becomes a visible marker string instead of an exception. That marker differs from
        // TEXT_NOT_FOUND, so callers cannot detect a miss by comparing with that constant.
        try
        {
            return MainObjectScript.KeyCodeDialog[key.ToString()];
        }
        catch
        {
            return "TextNotFound!!!";
        }
    }

    /// <summary>
    /// Есть ли параметры для форматной строки.
    /// </summary>
    internal static bool IsStringWithFormat(TextCode key)
    {
        // Uses the same key scheme as GetDialogTextById but has no catch, so an exception from the
        // lookup reaches the caller. Only the literal placeholder {0} is searched for, so a
        // template that uses only {1} or later placeholders reports false.
        return MainObjectScript.KeyCodeDialog[key.ToString()].Contains("{0}");
    }

    /// <summary>
    /// Текст для UI по ключу.
    /// </summary>
    /// <param name="key">Ключ в словаре.</param>
    /// <returns>Необходимый текст.</returns>
    internal static string GetUITextById(UITextCode key)
    {
        // Keyed by the UITextCode member name in MainObjectScript.KeyCodeUIText. Any lookup
        // failure yields the same marker string that GetDialogTextById returns, not
        // TEXT_NOT_FOUND.
        try
        {
            return MainObjectScript.KeyCodeUIText[key.ToString()];
        }
        catch
        {
            return "TextNotFound!!!";
        }
    }

    /// <summary>
    /// Название категории слота для UI.
    /// </summary>
    /// <param name="slot">Тип категории.</param>
    /// <returns>Текст.</returns>
    internal static string GetSlotUIText(SqlAdapter.SlotTypeForView slot)
    {
        // Each view category is mapped to one representative database slot type, so that
        // GetSlotText alone builds the text. Any unlisted category is passed on as Empty.
        // GetSlotText has no case for Empty, so it ends in TEXT_NOT_FOUND without the slot prefix.
        switch (slot)
        {
            case SqlAdapter.SlotTypeForView.Armor:
                return GetSlotText(SqlAdapter.SlotTypeEnum.Armor);
            case SqlAdapter.SlotTypeForView.CPU:
                return GetSlotText(SqlAdapter.SlotTypeEnum.CPU);
            case SqlAdapter.SlotTypeForView.Drive:
                return GetSlotText(SqlAdapter.SlotTypeEnum.Drive);
            case SqlAdapter.SlotTypeForView.External:
                // External and Internal are routed through Weapon1 and SlotS1. GetSlotText renders
                // those as the external and internal equipment descriptions rather than as a group
                // name, so any weapon or internal slot would give the same text.
                return GetSlotText(SqlAdapter.SlotTypeEnum.Weapon1);
            case SqlAdapter.SlotTypeForView.Internal:
                return GetSlotText(SqlAdapter.SlotTypeEnum.SlotS1);
            case SqlAdapter.SlotTypeForView.LifeSupportSystem:
                return GetSlotText(SqlAdapter.SlotTypeEnum.LifeSupportSystem);
            case SqlAdapter.SlotTypeForView.Sensor:
                return GetSlotText(SqlAdapter.SlotTypeEnum.Sensor);
            default:
                return GetSlotText(SqlAdapter.SlotTypeEnum.Empty);
        }
    }

    /// <summary>
    /// Текст для слота.
    /// </summary>
    /// <param name="slotType">Тип слота в базе.</param>
    /// <returns>Текст.</returns>
    internal static string GetSlotText(SqlAdapter.SlotTypeEnum slotType)
    {
        // This prefix is shared by every handled slot type. The default branch returns
        // TEXT_NOT_FOUND alone, without it.
        string str = "Тип слота: ";
        switch (slotType)
        {
            // Named slots use the singular group name (forInfo true). For example, CPU gives "Тип
            // слота: Центральный процессор" and Drive gives "Тип слота: Двигатель".
            case SqlAdapter.SlotTypeEnum.Armor:
                return str + GetNameOfItemGroupForMarket(SqlAdapter.ItemGroupEnum.Armor, true);
            case SqlAdapter.SlotTypeEnum.CPU:
                return str + GetNameOfItemGroupForMarket(SqlAdapter.ItemGroupEnum.CPU, true);
            case SqlAdapter.SlotTypeEnum.Drive:
                return str + GetNameOfItemGroupForMarket(SqlAdapter.ItemGroupEnum.Drive, true);
            case SqlAdapter.SlotTypeEnum.LifeSupportSystem:
                return str + GetNameOfItemGroupForMarket(SqlAdapter.ItemGroupEnum.LifeSupportSystem, true);
            case SqlAdapter.SlotTypeEnum.RigSlot:
                return str + GetNameOfItemGroupForMarket(SqlAdapter.ItemGroupEnum.RigSlot, true);
            case SqlAdapter.SlotTypeEnum.Sensor:
                return str + GetNameOfItemGroupForMarket(SqlAdapter.ItemGroupEnum.Sensor, true);
            // All nine internal slot numbers share one text, and so do the five weapon slots
            // below. The slot number itself never appears in the result.
            case SqlAdapter.SlotTypeEnum.SlotS1:
            case SqlAdapter.SlotTypeEnum.SlotS2:
            case SqlAdapter.SlotTypeEnum.SlotS3:
            case SqlAdapter.SlotTypeEnum.SlotS4:
            case SqlAdapter.SlotTypeEnum.SlotS5:
            case SqlAdapter.SlotTypeEnum.SlotS6:
            case SqlAdapter.SlotTypeEnum.SlotS7:
            case SqlAdapter.SlotTypeEnum.SlotS8:
            case SqlAdapter.SlotTypeEnum.SlotS9:
                return str + GetParameterTextForInfoPanel(InfoParameterType.IsInternalEquipment);
            case SqlAdapter.SlotTypeEnum.Weapon1:
            case SqlAdapter.SlotTypeEnum.Weapon2:
            case SqlAdapter.SlotTypeEnum.Weapon3:
            case SqlAdapter.SlotTypeEnum.Weapon4:
            case SqlAdapter.SlotTypeEnum.Weapon5:
                return str + GetParameterTextForInfoPanel(InfoParameterType.IsExternalEquipment);
            default:
                return TEXT_NOT_FOUND;
        }
    }

    /// <summary>
    /// Текст подсказки для панели информации.
    /// </summary>
    internal static string GetParameterTextForInfoPanel(InfoParameterType parameterType)
    {
        // Plain label table for the parameter rows of the info panel. GetSlotText reuses the two
        // equipment-type entries as slot descriptions. Unlisted parameter types give
        // TEXT_NOT_FOUND.
        switch (parameterType)
        {
            case InfoParameterType.Skill:
                return "Требуемый навык";
            case InfoParameterType.IsExternalEquipment:
                return "Оборудование внешнего типа.";
            case InfoParameterType.IsInternalEquipment:
                return "Оборудование внутреннего типа.";
            case InfoParameterType.CPU:
                return "Дополнительна мощность процессора";
            case InfoParameterType.NeededCPU:
                return "Требуемая мощность процессора";
            case InfoParameterType.PowerGrid:
                return "Дополнительная энергосистема";
            case InfoParameterType.NeededPowerGrid:
                return "Требуемая энергосистема";
            case InfoParameterType.NeededEnergyForRun:
                return "Требуемая энергия для работы";
            case InfoParameterType.Cooldown:
                return "Задержка между использованиями";
            case InfoParameterType.WorkingTime:
                return "Время работы";
            case InfoParameterType.Signature:
                return "Сигнатура корабля";
            case InfoParameterType.Volume:
                return "Занимаемый объем";
            case InfoParameterType.SlotLevel:
                return "Уровень требуемого слота";
            default:
                return TEXT_NOT_FOUND;
        }
    }

    /// <summary>
    /// Название навыка для текста.
    /// </summary>
    /// <param name="skillName">Название навыка по ключу.</param>
    internal static string GetSkillName(string skillName)
    {
        // Skill names carry the marker #Skills# before the level. So "Piloting#Skills#3" becomes
        // "Piloting", a line break, then "Уровень 3". A name without the marker is returned
        // unchanged.
        return skillName.Replace("#Skills#", "\nУровень ");
    }

    /// <summary>
    /// Название группы оборудования для GaloMarket.
    /// </summary>
    /// <param name="group">Группа предмета.</param>
    /// <param name="forInfo">Если вывод в информационной панели.</param>
    /// <returns>Имя группы.</returns>
    internal static string GetNameOfItemGroupForMarket(SqlAdapter.ItemGroupEnum group, bool forInfo = false)
    {
        // forInfo picks the singular form used in the info panel and slot texts; otherwise the
        // plural form is used as a market category title. Armor, Fuel, LaserWeapon, RigSlot,
        // SupportShieldRecharger and BaseResource give the same text either way. Unlisted groups
        // give TEXT_NOT_FOUND.
        switch (group)
        {
            case SqlAdapter.ItemGroupEnum.Armor:
                return "Бронирование";
            case SqlAdapter.ItemGroupEnum.Capacitor:
                return forInfo ? "Накопитель энергии" : "Накопители энергии";
            case SqlAdapter.ItemGroupEnum.CargoSlot:
                return forInfo ? "Трюм" : "Трюмы";
            case SqlAdapter.ItemGroupEnum.CPU:
                return forInfo ? "Центральный процессор" : "Центральные процессоры";
            case SqlAdapter.ItemGroupEnum.Drive:
                return forInfo ? "Двигатель" : "Двигатели";
            case SqlAdapter.ItemGroupEnum.EnergyGenerator:
                return forInfo ? "Реактор" : "Реакторы";
            case SqlAdapter.ItemGroupEnum.Fuel:
                return "Топливо";
            case SqlAdapter.ItemGroupEnum.FuelTank:
                return forInfo ? "Топливный бак" : "Топливные баки";
            case SqlAdapter.ItemGroupEnum.LaserWeapon:
                return "Лазерное вооружение";
            case SqlAdapter.ItemGroupEnum.ShieldDisruptor:
                return forInfo ? "Разрушитель щитов" : "Разрушители щитов";
            case SqlAdapter.ItemGroupEnum.LifeSupportSystem:
                return forInfo ? "Система жизнеобеспечения" : "Системы жизнеобеспечения";
            case SqlAdapter.ItemGroupEnum.MinerLaser:
                return forInfo ? "Шахтерский резак" : "Шахтерские резаки";
            case SqlAdapter.ItemGroupEnum.RigSlot:
                return "Дополнительная оснастка";
            case SqlAdapter.ItemGroupEnum.Sensor:
                return forInfo ? "Сенсор" : "Сенсоры";
            case SqlAdapter.ItemGroupEnum.ShieldGenerator:
                return forInfo ? "Генератор щита" : "Генераторы щита";
            case SqlAdapter.ItemGroupEnum.ShieldRecharger:
                return forInfo ? "Устройство накачки щита" : "Устройства накачки щита";
            case SqlAdapter.ItemGroupEnum.SupportShieldRecharger:
                return "Поддержка союзного щита";
            case SqlAdapter.ItemGroupEnum.TractorBeam:
                return forInfo ? "Луч захвата" : "Лучи захвата";
            case SqlAdapter.ItemGroupEnum.AsteroidScanner:
                return forInfo ? "Сканер астероидов" : "Сканеры астероидов";
            case SqlAdapter.ItemGroupEnum.DataReader:
                return forInfo ? "Устройство чтения данных" : "Устройства чтения данных";
            case SqlAdapter.ItemGroupEnum.WreckAnalyzer:
                return forInfo ? "Анализатор обломков" : "Анализаторы обломков";
            case SqlAdapter.ItemGroupEnum.Cabin:
                return forInfo ? "Пассажирская каюта" : "Пассажирские каюты";
            case SqlAdapter.ItemGroupEnum.HeatTrap:
                return forInfo ? "Тепловая ловушка" : "Тепловые ловушки";
            case SqlAdapter.ItemGroupEnum.HeatSeekingMissile:
                return forInfo ? "Ракета с тепловым типом неведения" : "Ракеты с тепловым типом неведения";
            case SqlAdapter.ItemGroupEnum.DeviceLauncher:
                return forInfo ? "Пусковая установка" : "Пусковые установки";
            case SqlAdapter.ItemGroupEnum.RocketLauncher:
                return forInfo ? "Ракетная установка" : "Ракетные установки";
            case SqlAdapter.ItemGroupEnum.Ships:
                return forInfo ? "Корабль" : "Корабли";
            case SqlAdapter.ItemGroupEnum.BaseResource:
                return forInfo ? "Руда" : "Руда";
            case SqlAdapter.ItemGroupEnum.Skills:
                return forInfo ? "Навык" : "Навыки";
            default:
                return TEXT_NOT_FOUND;
        }
    }

    /// <summary>
    /// Описание объекта для информационной панели на GaloMarket.
    /// </summary>
    /// <param name="item">Предмет.</param>
    /// <param name="isFullText">Полное описание или только тип. Полное описание выводится при малой области под описание.</param>
    /// <returns>Название предмета.</returns>
    internal static string GetInfoTextByItem(SqlAdapter.Item item, bool isFullText)
    {
        string name;
        // Skill item names hold extra data after '#', in the same form that GetSkillName expects.
        // Only the part before the first '#' is kept, so "Piloting#Skills#3" is shown as
        // "Piloting". Names in other groups are used exactly as stored.
        if (item.Group == SqlAdapter.ItemGroupEnum.Skills)
        {
            name = item.Name.Split('#')[0];
        }
        else
        {
            name = item.Name;
        }

        // Either way the result has the name on its first line. The second line is the item
        // description when isFullText is true, and otherwise the singular group name from
        // GetNameOfItemGroupForMarket.
        if (isFullText)
        {
            return name + "\n" + item.Description;
        }

        return name + "\n" + GetNameOfItemGroupForMarket(item.Group, true);
    }
    #region Стартовое
    /// <summary>
    /// Получить текст стартовой истории.
    /// </summary>
    /// <param name="stepNumber">Номер часта истории.</param>
    /// <returns>Текст истории.</returns>
    internal static string GetStartStoryText(int stepNumber)
    {
        // Steps 1 to 5 are the parts of the opening story in order. Any other number, 0 included,
        // gives TEXT_NOT_FOUND.
        switch (stepNumber)
        {
            case 1:
                return "Темно. Где вы? Кто вы? Вы вспоминаете свое имя...";
            case 2:
                return "Родились вы на Земле. А где вы сейчас? Было нападение на станцию. Да. Вы прилетели на станцию в поясе астероидов. Что вы там забыли?";
            case 3:
                return "Но что произошло? Кто-то напал на станцию. Вас вместе со многими находившимися на станции оглушили неизвестные в экзоскелетах. И судя по всему вас похитили. И это после завершения Великой межпланетной войны Марса и Земли. Кто-то хочет развязать войну заново? Вас хотят использовать?";
            case 4:
                return "Интересно, как долго вы здесь? Как сильно вы могли измениться за это время. Как вы выглядели до похищения?";
            case 5:
                return "Внезапно вы начали вспоминать. Это был поток воспоминаний. Все начало складываться в мозаику. Но вместе с этим вы начали полностью просыпаться. Да. Вы точно поняли что спали. Пусть сон и не был обычным, но сейчас вы проснетесь. Вы жадно пытались запомнить как можно больше открывшихся вам откровений, но пришло время открывать глаза.";
            default:
                return TEXT_NOT_FOUND;
        }
    }

    /// <summary>
    /// Получить случайное имя.
    /// </summary>
    /// <returns>Имя.</returns>
    internal static string GetNewName()
    {
        // Starts with a space so that the surname is joined to the first name by it. If no case
        // below matches, the result keeps only this space.
        string secondName = " ";
        // The int overload of UnityEngine.Random.Range excludes its upper bound, so adding 1 to
        // SecondNameCount yields 0 to 14. That is exactly one value per case below. Changing
        // SecondNameCount without changing the cases shifts which values hit a surname.
        switch (UnityEngine.Random.Range(0, SecondNameCount+1))
        {
            case 0:
                secondName += "Иванов";
                break;
            case 1:
                secondName += "Смирнов";
                break;
            case 2:
                secondName += "Кузнецов";
                break;
            case 3:
                secondName += "Соколов";
                break;
            case 4:
                secondName += "Васильев";
                break;
            case 5:
                secondName += "Ли";
                break;
            case 6:
                secondName += "Ван";
                break;
            case 7:
                secondName += "Чжан";
                break;
            case 8:
                secondName += "Ковалев";
                break;
            case 9:
                secondName += "Смит";
                break;
            case 10:
                secondName += "Нгуен";
                break;
            case 11:
                secondName += "Гарсия";
                break;
            case 12:
                secondName += "Гонсалес";
                break;
            case 13:
                secondName += "Эрнандес";
                break;
            case 14:
                secondName += "Миллер";
                break;
        }

        // The first name is drawn by index over the whole list, again relying on the exclusive
        // upper bound of Range, so every index from 0 to Count-1 can be chosen. The result is a
        // first name, a space and a surname.
        return _nameList[UnityEngine.Random.Range(0, _nameList.Count)] + secondName;
    }
    #endregion

    #region Очень страшные коды

    /// <summary>
    /// Текст подсказки для производства в мастерской.
    /// </summary>
    /// <param name="productionLine">Тип производственной линии.</param>
    /// <returns>Текст подсказки.</returns>
    internal static string GetProductionLineText(SqlAdapter.ProductionLineType productionLine)
    {
        // Builds the hint shown when a workshop function needs a production line the station
        // lacks. The line name itself comes from GetProductionLineName.
        string text = "Функция доступна только на станциях с необходимым типом производственной линии: ";
        text += GetProductionLineName(productionLine);

        return text;
    }

    /// <summary>
    /// Название линии производства.
    /// </summary>
    /// <param name="productionLine">Тип линии производства.</param>
    /// <returns>Название.</returns>
    internal static string GetProductionLineName(SqlAdapter.ProductionLineType productionLine)
    {
        // Every branch, default included, returns the enum member name followed by the same
        // parenthesized suffix. For example, Line3 gives "Line3 (временное название)". A numeric
        // value outside the enum prints as its number, since that is how enum ToString handles
        // undefined values.
        switch (productionLine)
        {
            case SqlAdapter.ProductionLineType.Line1:
                return productionLine + " (временное название)";
            case SqlAdapter.ProductionLineType.Line2:
                return productionLine + " (временное название)";
            case SqlAdapter.ProductionLineType.Line3:
                return productionLine + " (временное название)";
            case SqlAdapter.ProductionLineType.Line4:
                return productionLine + " (временное название)";
            case SqlAdapter.ProductionLineType.Line5:
                return productionLine + " (временное название)";
            default:
                return productionLine + " (временное название)";
        }
    }
    #endregion

    #region Обзор объектов в сцене Solar

    /// <summary>
    /// Заголовок на вкладке обозревателя объектов в сцене.
    /// </summary>
    /// <param name="filterType">Тип объекта.</param>
    /// <returns>Заголовок.</returns>
    internal static string GetOverviewTitle(OverviewObjectFilterType filterType)
    {
        // RocketsAndDevices and any value not listed fall through to the same rockets title.
        switch (filterType)
        {
            case OverviewObjectFilterType.StationsAndOtherContstructions:
                return "Конструкции";
            case OverviewObjectFilterType.Ships:
                return "Корабли";
            case OverviewObjectFilterType.Containers:
                return "Контейнеры";
            case OverviewObjectFilterType.Wrecks:
                return "Обломки";
            case OverviewObjectFilterType.Asteroids:
                return "Астероиды";
            case OverviewObjectFilterType.Drones:
                return "Дроны";
            case OverviewObjectFilterType.RocketsAndDevices:
            default:
                return "Ракеты";
        }
    }
    #endregion

    /// <summary>
    /// Название станции (игровое).
    /// </summary>
    /// <param name="systemId">Номер системы.</param>
    /// <param name="instanceId">Номер станции в системе.</param>
    /// <returns>имя станции.</returns>
    internal static string GetStationNameByUserLocation(int systemId, int instanceId)
    {
        // Returns the name of the first station whose system id and instance id both match. No
        // match gives an empty string, not TEXT_NOT_FOUND, so order and mission texts then show an
        // empty station name.
        var station = MainDataModel.Stations.FirstOrDefault(s => s.SystemsID == systemId && s.InstanceID == instanceId);
        if (station != null)
        {
            return station.StationName;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Название локации генерируемые.
    /// </summary>
    /// <param name="systemId">Номер звездной системы.</param>
    /// <param name="instanceId">Номер локации в системе.</param>
    /// <returns>Название звездной системы (! локации сцены в системе).</returns>
    internal static string GetLocationNameBySystemIdAndInstanceId(int systemId, int instanceId)
    {
        // Finds the star system with the given id in MainDataModel.StarSystems. The lines below
        // read its Instance list and Name.
        var system = MainDataModel.StarSystems.FirstOrDefault((item) => item.SystemsID == systemId);

        // Instance data is read again through FileService on every call. It is stored on the
        // shared system object, replacing whatever Instance list that object held, so other
        // readers of MainDataModel.StarSystems see the fresh list.
        system.Instance = new FileService().LoadInstanceData(system.SystemsID);

        // Prefers the instance name. When no instance has the id, the star system name is returned
        // instead, so the caller still gets some location text.
        var instance = system.Instance.FirstOrDefault(inst => inst.InstanceID == instanceId);
        if (instance != null)
        {
            return instance.InstanceName;
        }
        else
        {
            return system.Name;
        }
    }

    /// <summary>
    /// Сформировать текст к заказу на GaloMarket.
    /// </summary>
    /// <param name="order">Заказ</param>
    /// <returns>Описание объекта заказа.</returns>
    internal static string GetOrderText(SqlAdapter.Market order, bool fullText, bool isOrder)
    {
        // The stored price may be negative; multiplying negatives by -1 shows the magnitude. So
        // both -250 and 250 print as "Цена: 250".
        int price = (order.Price < 0 ? -1 : 1) * order.Price;

        string text = order.ItemName + " Цена: " + price.ToString() + "\n";
        // The location line is chosen relative to the current character. Same system and same
        // instance gives "На этой станции". Same system but another instance gives "В этой
        // системе". Any other system gives the jump distance.
        if (MainDataModel.CurrentCharacter.SystemID == order.SystemID)
        {
            if (MainDataModel.CurrentCharacter.InstanceID == order.InstanceID)
            {
                text += "На этой станции";
            }
            else
            {
                text += "В этой системе";
            }
        }
        else
        {
            // For another system, the positions of both systems are looked up. The fuel needed to
            // jump between their x and y coordinates is shown as the distance, so the number is a
            // fuel amount, not a spatial distance.
            var current = ShipBasic.GetSystemLocationBySystemId(MainDataModel.CurrentCharacter.SystemID);
            var target = ShipBasic.GetSystemLocationBySystemId(order.SystemID);
            text += "Расстояние прыжка: " + SqlAdapter.MathHelper.GetNeededFuelForJumpToSystem(current.x, current.y, target.x, target.y);
        }

        if (fullText)
        {
            // The full variant adds the station, location and owner line from
            // GetStationAndOwnerTextForOrder. That line reloads instance data for the order's
            // system on every call.
            text += "\n" + GetStationAndOwnerTextForOrder(order, isOrder);
        }

        return text;
    }

    /// <summary>
    /// Название требуемого навыка.
    /// </summary>
    /// <param name="skillName">Название навыка.</param>
    /// <param name="skillLevel">Минимальный уровень навыка.</param>
    /// <returns>Текст навыка.</returns>

    internal static string GetNeededSkillFormat(string skillName, int skillLevel)
    {
        // Example: ("Piloting", 3) gives "Piloting. Минимальный уровень: 3".
        return skillName + ". Минимальный уровень: " + skillLevel;
    }

    /// <summary>
    /// Получить строку о станции и заказчика или продавца.
    /// </summary>
    /// <param name="order">Заказ.</param>
    /// <param name="isOrder">Если true - вывод в случае >=0, иначе <0.</param>
    /// <returns>Текст: Станция - А (Система Б)\n[Заказчик\Продавец] - C.</returns>
    internal static string GetStationAndOwnerTextForOrder(SqlAdapter.Market order, bool isOrder)
    {
        // The result is "Станция: <station> (<location>)", then a new line with Заказчик or
        // Продавец chosen by isOrder, then the owner. An owner named bot, in any letter case, is
        // shown as a trade agent. A name that exactly equals the current character's name gets the
        // " (Вы)" suffix. CharacterName must not be null, because ToLower is called on it.
        return "Станция: " + GetStationNameByUserLocation(order.SystemID, order.InstanceID) + " (" +
            GetLocationNameBySystemIdAndInstanceId(order.SystemID, order.InstanceID) +
            ")\n" + (isOrder ? "Заказчик" : "Продавец") + ": " + (order.CharacterName.ToLower() == "bot" ? "Торговый агент" : order.CharacterName + (order.CharacterName == MainDataModel.CurrentCharacter.Name ? " (Вы)" : string.Empty));
    }

    /// <summary>
    /// Определить подходящий текст заголовка для кнопки действия.
    /// </summary>
    /// <param name="isAddToLearning">Определяет, является ли действие добавлением в очередь изучения.</param>
    internal static string GetActionButtonTitleForSkillInfo(bool isAddToLearning)
    {
        // The label tells whether the skill info button adds the skill to the learning queue or
        // removes it.
        if (isAddToLearning)
        {
            return "Добавить навык в очередь изучения";
        }
        else
        {
            return "Убрать навык из очереди изучения";
        }
    }

    /// <summary>
    /// Получить текст ошибки при проверке корабля на возможность покинуть док станции.
    /// </summary>
    /// <param name="check">Проверка.</param>
    /// <returns>Текст ошибки.</returns>
    internal static string GetUndockCheckTextByTypeAndState(SqlAdapter.UndockCheck check)
    {
        // An empty string means the check has nothing to report. Most checks produce text only
        // when CheckIsOk is false. Cargo, LowEmptyCargo and ShieldGenerator look only at
        // IsWarning. Summary produces text only when every check passed.
        switch (check.CheckType)
        {
            case SqlAdapter.UndockCheck.UndockCheckType.Summary:
                return check.CheckIsOk ? "Все проверки успешно пройдены." : string.Empty;
            case SqlAdapter.UndockCheck.UndockCheckType.Cargo:
                return check.IsWarning ? "У корабля нет трюма." : string.Empty;
            case SqlAdapter.UndockCheck.UndockCheckType.CheckByDockAdmin:
                return check.CheckIsOk ? string.Empty : "Запрет администратора дока.";
            case SqlAdapter.UndockCheck.UndockCheckType.CPU:
                return check.CheckIsOk ? string.Empty : "У корабля нет процессора.";
            case SqlAdapter.UndockCheck.UndockCheckType.CurrentArmor:
                // CurrentArmor and FuelValue have three outcomes. A failed check gives the
                // critical text, a passed check with a warning gives the milder text, and a passed
                // check without a warning gives an empty string.
                return check.CheckIsOk ? (check.IsWarning ? "Корпус поврежден." : string.Empty) : "Критическое повреждение корпуса.";
            case SqlAdapter.UndockCheck.UndockCheckType.CurrentCPU:
                return check.CheckIsOk ? string.Empty : "Не хватает процессорных мощностей.";
            case SqlAdapter.UndockCheck.UndockCheckType.CurrentPowerGrid:
                return check.CheckIsOk ? string.Empty : "Не хватает мощностей энергосистем.";
            case SqlAdapter.UndockCheck.UndockCheckType.Drive:
                return check.CheckIsOk ? string.Empty : "У корабля нет двигателя.";
            case SqlAdapter.UndockCheck.UndockCheckType.FuelTank:
                return check.CheckIsOk ? string.Empty : "У корабля нет топливного бака.";
            case SqlAdapter.UndockCheck.UndockCheckType.FuelValue:
                return check.CheckIsOk ? (check.IsWarning ? "Топливный бак неполный." : string.Empty) : "Слишком мало топлива.";
            case SqlAdapter.UndockCheck.UndockCheckType.LifeSupportSystem:
                return check.CheckIsOk ? string.Empty : "У корабля нет систем жизнеобеспечения.";
            case SqlAdapter.UndockCheck.UndockCheckType.LowEmptyCargo:
                return check.IsWarning ? "Трюм сильно заполнен." : string.Empty;
            case SqlAdapter.UndockCheck.UndockCheckType.Reactor:
                return check.CheckIsOk ? string.Empty : "У корабля нет реактора.";
            case SqlAdapter.UndockCheck.UndockCheckType.Sensor:
                return check.CheckIsOk ? string.Empty : "У корабля нет сенсорных систем.";
            case SqlAdapter.UndockCheck.UndockCheckType.ShieldGenerator:
                return check.IsWarning ? "У корабля нет генератора щита." : string.Empty;
            default:
                // Types without their own text get a generic error or warning word, checked in
                // that order. So a failed check that also carries a warning shows as an error.
                return !check.CheckIsOk ? "Ошибка" : (check.IsWarning ? "Предупреждение" : string.Empty);
        }
    }

    /// <summary>
    /// Заголовок миссии, взависимости от типа.
    /// </summary>
    /// <param name="type">Тип миссии.</param>
    /// <returns>Заголовок.</returns>
    internal static string GetMissionTitleByType(SqlAdapter.MissionType type)
    {
        // Titles come from the dialog dictionary, so a missing key there gives that lookup's
        // marker rather than TEXT_NOT_FOUND. Unknown mission types are written to the Unity
        // console with their name before TEXT_NOT_FOUND is returned.
        switch (type)
        {
            case SqlAdapter.MissionType.DeliveryMission:
                return GetDialogTextById(TextCode.DeliveryMission);

            case SqlAdapter.MissionType.GetFromAnySource:
                return GetDialogTextById(TextCode.ItemFoundMission);

            case SqlAdapter.MissionType.Passenger:
                return GetDialogTextById(TextCode.PassengerMission);

            default:
                Debug.Log(type.ToString());
                return TEXT_NOT_FOUND;
        }
    }

    /// <summary>
    /// Получить строку описания миссии.
    /// </summary>
    /// <param name="mission">Информация о миссии.</param>
    /// <returns>Строку описания миссии.</returns>
    internal static string GetMissionInfoText(SqlAdapter.MissionInfo mission)
    {
        string result = string.Empty;
        // The deadline is inserted as the last placeholder of each template below, with
        // string.Format's default formatting.
        var date = mission.LastValidTimeOfStart;
        string stationFrom = TextHelper.TEXT_NOT_FOUND;
        string stationTo = TextHelper.TEXT_NOT_FOUND;

        // Station names are resolved first for the three supported types, and the second switch
        // then picks the template. Both switches list the same types, so a new mission type needs
        // a case in each to get a description.
        switch (mission.MissionType)
        {
            case SqlAdapter.MissionType.DeliveryMission:
            case SqlAdapter.MissionType.GetFromAnySource:
            case SqlAdapter.MissionType.Passenger:
                // GetStationNameByUserLocation returns an empty string for an unknown location. In
                // that case the text shows an empty station name in front of the location in
                // parentheses.
                stationFrom = GetStationNameByUserLocation(mission.SystemIdFrom, mission.InstanceIdFrom);
                stationTo = GetStationNameByUserLocation(mission.SystemIdTo, mission.InstanceIdTo);
                break;

            default:
                stationFrom = "СТАНЦИЯ НЕ НАЙДЕНА";
                stationTo = "СТАНЦИЯ НЕ НАЙДЕНА";
                break;
        }

        switch (mission.MissionType)
        {
            case SqlAdapter.MissionType.DeliveryMission:
                // Each branch also calls GetLocationNameBySystemIdAndInstanceId, which reloads the
                // system's instance data on every call. A delivery mission does this twice, once
                // for the source and once for the target.
                return string.Format("Описание миссии:\nнужно забрать {0} в количестве {1} со склада на станции {2} ({3}) и доставить на станцию {4} ({5}) до {6}",
                    mission.Item, mission.Count, stationFrom, GetLocationNameBySystemIdAndInstanceId(mission.SystemIdFrom, mission.InstanceIdFrom),
                    stationTo, GetLocationNameBySystemIdAndInstanceId(mission.SystemIdTo, mission.InstanceIdTo), date);

            case SqlAdapter.MissionType.GetFromAnySource:
                return string.Format("Описание миссии:\nнужно найти {0} в количестве {1} и доставить на станцию {2} ({3}) до {4}",
                    mission.Item, mission.Count, stationTo, GetLocationNameBySystemIdAndInstanceId(mission.SystemIdTo, mission.InstanceIdTo), date);

            case SqlAdapter.MissionType.Passenger:
                // Passenger text reads mission.AgentTo.Name, so AgentTo must be set for passenger
                // missions.
                return string.Format("Описание миссии:\nнужно доставить пассажира {0} на станцию {1} ({2}) до {3}",
                    mission.AgentTo.Name, stationTo, GetLocationNameBySystemIdAndInstanceId(mission.SystemIdTo, mission.InstanceIdTo), date);

            default:
                return TEXT_NOT_FOUND;
        }
    }

    /// <summary>
    /// Случайная подсказка для экрана загрузки.
    /// </summary>
    internal static string GetRandomHintForLoading()
    {
        // The index runs from 0 to Count-1, because the int overload of Range excludes its upper
        // bound.
        return _hintList[UnityEngine.Random.Range(0, _hintList.Count)];
    }

    /// <summary>
    /// Получить название или описание для главного раздела на GaloMarket.
    /// </summary>
    /// <param name="titleId">Номер записи.</param>
    /// <param name="isName">Если True - получить имя, иначе - описание.</param>
    /// <returns>Имя или описание категории.</returns>
    internal static string GetMainTitlesForMarket(int titleId, bool isName)
    {
        // Ids 1 to 6 are the market's main sections. isName picks between the short title and the
        // section description. Any other id gives TEXT_NOT_FOUND in both cases.
        if (isName)
        {
            switch (titleId)
            {
                case 1:
                    return "Корабли";
                case 2:
                    return "Оборудование";
                case 3:
                    return "Навыки";
                case 4:
                    return "Полезные ископаемые";
                case 5:
                    return "Материалы";
                case 6:
                    return "Расходники";
                default:
                    return TEXT_NOT_FOUND;
            }
        }
        else
        {
            switch (titleId)
            {
                case 1:
                    return "Раздел с корпусами кораблей";
                case 2:
                    return "Раздел оборудования и улучшений";
                case 3:
                    return "Раздел с книгами навыков";
                case 4:
                    return "Полезные ископаемые";
                case 5:
                    return "Материал";
                case 6:
                    return "Расходники";
                default:
                    return TEXT_NOT_FOUND;
            }
        }
    }

    #region Стартовое

    /// <summary>
    /// Название вкладки.
    /// </summary>
    /// <param name="tabType">Тип вкладки.</param>
    internal static string GetTabName(TabType tabType)
    {
        // Unlisted tab types give TEXT_NOT_FOUND, so each new TabType needs a case here to get a
        // name.
        switch (tabType)
        {
            case TabType.Character:
                return "Персонаж";
            case TabType.Skills:
                return "Навыки";
            case TabType.ProductionSchemes:
                return "Чертежи";
            case TabType.ProductionLines:
                return "Станция";
            case TabType.CharacterProduction:
                return "Мое производство";
            case TabType.Pilots:
                return "Пилоты";
            case TabType.MyContacts:
                return "Мои контакты";
            default:
                return TEXT_NOT_FOUND;
        }
    }
    #endregion

    #region Сообщения в лог

    /// <summary>
    /// Паттерн сообщения лога.
    /// </summary>
    /// <param name="messageType">Тип сообщения.</param>
    /// <param name="parts">Компоненты для заполнения сообщения (подставление строк в формат).</param>
    /// <returns>Сообщение для лога.</returns>
    internal static string GetMessageTemplateByType(SqlAdapter.MessageEnum messageType, List<string> parts)
    {
        // Only PenaltyOrBonus has real templates. It needs exactly two parts: the name of the
        // bonus or penalty type, matched ignoring case, and the amount to insert into the text.
        switch (messageType)
        {
            case SqlAdapter.MessageEnum.PenaltyOrBonus:
                if (parts.Count == 2)
                {
                    try
                    {
                        // Enum.Parse throws on a name it cannot match, and the catch turns that
                        // into a fixed error text. A matched type without a template breaks out
                        // and ends in TEXT_NOT_FOUND. For example, ["containeraroundstationbonus",
                        // "500"] gives the cleanup reward line ending in "+500".
                        switch ((SqlAdapter.PenaltyAndBonusType)Enum.Parse(typeof(SqlAdapter.PenaltyAndBonusType), parts[0], true))
                        {
                            case SqlAdapter.PenaltyAndBonusType.ContainerAroundStationBonus:
                                return string.Format("Получена награда за очистку от мусора жилой орбиты: +{0}", parts[1]);

                            case SqlAdapter.PenaltyAndBonusType.ContainerAroundStationPenalty:
                                return string.Format("Снята сумма для штрафа за несанкционированный сброс груза на жилой орбите: {0}", parts[1]);

                            default:
                                break;
                        }
                    }
                    catch
                    {
                        return "Error penalty or bonus format.";
                    }
                }

                // Reached when the part count is not two, or when the parsed type has no template.
                return TEXT_NOT_FOUND;

            default:
                break;
        }

        // Any other message type shows its first part raw after a marker. Here parts must hold at
        // least one element, or the indexer throws.
        return "(need update text format) " + parts[0];
    }

    #endregion

    /// <summary>
    /// Получение строки формата с необходимым временем для изучения навыка.
    /// </summary>
    /// <param name="time">Время в формате таймера.</param>
    /// <returns>Строка формата.</returns>
    internal static string GetLearningTimeFormat(TimeSpan time)
    {
        // Days, hours and minutes appear only when greater than zero, and seconds always appear.
        // So 1 day, 0 hours, 5 minutes and 3 seconds gives "1д 5м 3с", and a zero span gives "0с".
        // Hours, Minutes and Seconds are TimeSpan remainders, not totals, so 90 minutes shows as
        // "1ч 30м 0с".
        string text = string.Empty;

        if (time.Days > 0)
        {
            text += time.Days + "д ";
        }

        if (time.Hours > 0)
        {
            text += time.Hours + "ч ";
        }

        if (time.Minutes > 0)
        {
            text += time.Minutes + "м ";
        }

        return text + time.Seconds + "с";
    }

    /// <summary>
    /// Получить время назад для Date. 
    /// </summary>
    /// <param name="time">Время.</param>
    /// <returns>Текст подчитанного времени.</returns>
    internal static string GetTimeAgo(DateTime time)
    {
        // Only the largest non-zero unit is shown, without rounding, so 1 hour 59 minutes gives "1
        // ч". A time later than the server clock gives a negative span, whose components all fail
        // the greater-than-zero tests. The seconds part is then shown, possibly negative.
        var timeResult = GetTimeAgoTimeSpan(time);

        if (timeResult.Days > 0)
        {
            return timeResult.Days + " д";
        }

        if (timeResult.Hours > 0)
        {
            return timeResult.Hours + " ч";
        }

        if (timeResult.Minutes > 0)
        {
            return timeResult.Minutes + " м";
        }

        return timeResult.Seconds + " с";
    }

    /// <summary>
    /// Получить время назад для Date. 
    /// </summary>
    /// <param name="time">Время, до которого нужно вычислить разность.</param>
    /// <returns>Текст подчитанного времени.</returns>
    internal static TimeSpan GetTimeAgoTimeSpan(DateTime time)
    {
        // Measures against the server's current time rather than the local clock. The span is
        // positive for times in the past and negative for times in the future.
        return SqlAdapter.DataSource.Source.GetCurrentServerTime() - time;
    }

    #region Доки

    /// <summary>
    /// Получить имя дока по его номеру.
    /// </summary>
    /// <param name="platformNumber">Номер платформы (13).</param>
    /// <returns>Имя стыковочной платформы (С-3).</returns>
    internal static string GetDockPlatformName(int platformNumber)
    {
        // Platforms 1 to 50 map to five letters with ten docks each. Anything else, including 0
        // and negatives, gives "Док Z".
        if (platformNumber >= 1 && platformNumber <= 50)
        {

            // The remainder is the position within a group of ten. A remainder of 0 becomes 10, so
            // every multiple of ten is the last dock of its group: 20 gives 10, not 0.
            int last = platformNumber % 10;
            if (last == 0)
            {
                last = 10;
            }

            // Subtracting 1 before dividing keeps each multiple of ten in its own group. For
            // example, 13 gives 12/10 = 1, "Док B-3"; 20 gives 19/10 = 1, "Док B-10"; 21 gives
            // 20/10 = 2, "Док C-1". The range check above keeps the quotient between 0 and 4.
            switch ((platformNumber - 1) / 10)
            {
                case 0:
                    return "Док A-" + last;
                case 1:
                    return "Док B-" + last;
                case 2:
                    return "Док C-" + last;
                case 3:
                    return "Док D-" + last;
                case 4:
                default:
                    return "Док E-" + last;
            }
        }
        else
        {
            return "Док Z";
        }
    }

    #endregion

    #region Панель выбора числового значения предмета

    /// <summary>
    /// Для панели выбора количества отдать подходящий текст.
    /// </summary>
    /// <param name="state">Сменнвый тип действия.</param>
    /// <returns>Текст в зависимости от ситуации.</returns>
    internal static string GetCountPanelAcceptText(ItemCountPanelUI.CountPanelState state)
    {
        // The Default state and any unlisted state share the generic transfer label.
        switch (state)
        {
            case ItemCountPanelUI.CountPanelState.ToMarket:
                return "На продажу";
            case ItemCountPanelUI.CountPanelState.FromMarket:
                return "Купить";
            case ItemCountPanelUI.CountPanelState.FromStorageForOrder:
                return "Продать";
            case ItemCountPanelUI.CountPanelState.CancelLotOnMarket:
                return "Убрать из лота";
            case ItemCountPanelUI.CountPanelState.CancelOrderOnMarket:
                return "Убрать из заказа";
            case ItemCountPanelUI.CountPanelState.CreateNewOrder:
                return "Заказать";
            case ItemCountPanelUI.CountPanelState.RefineOre:
                return "Очистить руду";
            case ItemCountPanelUI.CountPanelState.Production:
                return "Начать производство";
            case ItemCountPanelUI.CountPanelState.Default:
            default:
                return "Перенести";
        }
    }

    #endregion

    #region Новый интерфейс

    /// <summary>
    /// Название "закладки" на панели.
    /// </summary>
    /// <param name="fastUIType">Тип быстрого интерфейса.</param>
    /// <returns>Текст название.</returns>
    internal static string GetTitleForFastUI(FastUIType fastUIType)
    {
        // Unlisted interface types give TEXT_NOT_FOUND, so each new FastUIType needs a case here
        // to get a tab title.
        switch (fastUIType)
        {
            case FastUIType.Maps:
                return "Карты";
            case FastUIType.MapSolar:
                return "Система";
            case FastUIType.MapSystems:
                return "Созвездия";

            case FastUIType.Equipment:
                return "Оборудование";
            case FastUIType.Chat:
                return "Чат";

            case FastUIType.Character:
                return "Персонаж";
            case FastUIType.Cargo:
                return "Трюм";
            case FastUIType.Storage:
                return "Склад";
            case FastUIType.Skills:
                return "Навыки";
            case FastUIType.Market:
                return "GaloMarket";
            case FastUIType.MarketGoods:
                return "Galo-рынок";
            case FastUIType.MarketOrders:
                return "Заказы";
            case FastUIType.MarketMyGoods:
                return "Мои товары";
            case FastUIType.MarketMyOrders:
                return "Мои заказы";

            case FastUIType.Contacts:
                return "Контакты";

            case FastUIType.Settings:
                return "Настройки";

            case FastUIType.Hangar:
                return "Мои корабли";
            case FastUIType.Scanner:
                return "Сканеры";

            case FastUIType.FAQ:
                return "Справка";
            case FastUIType.News:
                return "Новости";
            case FastUIType.Rating:
                return "Рейтинг";
            case FastUIType.Voting:
                return "Голосование";
            case FastUIType.FeedBack:
                return "Написать нам";

            case FastUIType.ProductionAndSchemes:
                return "Чертежи и производство";

            case FastUIType.AgentsAndMissionsTabController:
                return "Агенты и миссии";
            case FastUIType.Agents:
                return "Агенты";
            case FastUIType.Logbook:
                return "Журнал";

            case FastUIType.InfoDescription:
                return "Описание";
            case FastUIType.InfoParameters:
                return "Параметры";
            case FastUIType.InfoNeedSkills:
                return "Требуемые навыки";

            case FastUIType.ShipsCalculator:
                return "Проектировщик";
            case FastUIType.ShipAndCargoTabController:
                return "Корабль";
            case FastUIType.Cabins:
                return "Каюты";

            default:
                return TEXT_NOT_FOUND;
        }
    }

    #endregion

    /// <summary>
    /// Получить текст для выбора класса.
    /// </summary>
    /// <param name="classIndex">Номер класса.</param>
    internal static string GetClassText(int classIndex, bool isCreateNewCharacter = false)
    {
        // Each background text starts with the shared prehistory heading. The bonus block is
        // appended only when isCreateNewCharacter is true: the starting-bonus heading, a sentence
        // on the credit level, then notes on ship and skills. Index 0 and any value outside 1 to 6
        // give the blank-slate background.
        switch (classIndex)
        {
            case 1:
                return PREHISTORY + 
                    "Бывший военный: " +
                    "В момент похищения вы были военным в отставке. Вам поступило предложение о наеме в частную армию одной из добывающих корпораций в поясе астероидов." +
                    " У вас есть богатый военный опыт в конфликтах Земли и Марса. После Великого Объединения вы попали под сокращение." +
                    (isCreateNewCharacter ?
                    STARTING_BONUSES +
                    MEDIUM_START_CREDIT_COUNT +
                    "Базовый стартовый корабль с боевым лазером, но без генератора щита." +
                    " Изучено много боевых навыков и кораблей." : string.Empty);
            case 2:
                return PREHISTORY + 
                    "Разорившийся торговец: " +
                    "В момент похищения вы как раз потеряли значительную часть своего бизнеса, который косвенным образом строился на торговле кризисными продуктами." +
                    " Великое Объединение не сразу, но принесло мир в охваченные войной колонии. Ваши же действия отныне там начали считаться полулегальными." +
                    (isCreateNewCharacter ?
                    STARTING_BONUSES +
                    LOW_START_CREDIT_COUNT +
                    "Более крупный корабль подготовленный для торговых рейсов с полным трюмом груза." +
                    " Не изучены боевые навыки." : string.Empty);
            case 3:
                return PREHISTORY +
                    "Наемник: " +
                    "В войне Земли и Марса вы были наемником. Теперь вы просто стали получать деньги от одной из корпораций. Ваш боевой опыт меньше, чем у военных из горячих точек, но свое дело вы знаете." +
                    (isCreateNewCharacter ?
                    STARTING_BONUSES +
                    MEDIUM_START_CREDIT_COUNT +
                    "Хороший боевой корабль. Многие базовые навыки не изучены, но лучше изучены боевые навыки." : string.Empty);
            case 4:
                return PREHISTORY +
                    "Наследник: " +
                    "Пока другие были на войне - вы были в безопасности. Ничего особенного вы не делали, однако вы получили хорошее наследство." +
                    " В момент похищения вы всего лишь планировали отметить получение этой крупной суммы." +
                    (isCreateNewCharacter ?
                    STARTING_BONUSES +
                    HIGH_START_CREDIT_COUNT +
                    "Стартовый корпус корабля, но без оборудования, также нет изученных навыков, так что придется потратить время до первого выхода из дока." : string.Empty);
            case 5:
                return PREHISTORY + 
                    "Шахтер: " +
                    "В момент похищения вы планировали сменить нанимателя, хотя прекрасно знали, что прошлый, что любой новый - точно такая же выжимающая все соки из рядовых шахтеров добывающая корпорация." +
                    (isCreateNewCharacter ?
                    STARTING_BONUSES +
                    LOW_START_CREDIT_COUNT +
                    "Более крупный корабль подготовленный для добычи руды с полным трюмом руды. Не изучены боевые, но изучен ряд шахтерских навыков." : string.Empty);
            case 6:
                return PREHISTORY + 
                    "Пират: " +
                    "Вам было плевать за что воевали Земля и Марс - вас всегда интересовал лишь ваш карман. Вы атаковали чаще всего мирные суда. В момент похищения вы только избавлялись от награбленного." +
                    (isCreateNewCharacter ?
                    STARTING_BONUSES +
                    LOW_START_CREDIT_COUNT +
                    "Хороший боевой корабль с трюмом на одну половину занятым грузом, но ваше прошлое поставило жирный минус к вашей репутации во многих фракциях." : string.Empty);
            case 0:
            default:
                return PREHISTORY + 
                    "Чистый лист: " +
                    "воспоминания покрыты дымкой. Вы помните только что были на станции, которую атаковал неизвестный корабль, спустя какое-то время после объявления Великого Объединения. Вас и еще, скорее всего, многих похители неизвестные. А что было до и после - это еще нужно постараться вспомнить." +
                    (isCreateNewCharacter ?
                    STARTING_BONUSES +
                    MEDIUM_START_CREDIT_COUNT +
                    "Небольшой корабль с одним боевым лазером и генератором щита. Изучен ряд базовых навыков." : string.Empty);
        }
    }

    /// <summary>
    /// В зависимости от расы определяет текст даты создания аккаунта.
    /// </summary>
    /// <param name="raceType">Тип расы.</param>
    /// <param name="date">Дата создания.</param>
    internal static string GetCharacterCreateDateByRace(int raceType, DateTime date)
    {
        // Combines the abbreviated month name and the day, formatted with the current culture,
        // with the in-game year from GetStartYearAge. The resulting text is the same for every
        // raceType.
        return "Пробуждение в Республике: " + date.ToString("MMM d ") + TextHelper.GetStartYearAge(1, date.Year);
    }

    /// <summary>
    /// Получить отформатированную строку от начального года.
    /// </summary>
    /// <param name="age">Возраст - сколько лет прошло после начального.</param>
    /// <param name="realYear">Текущий год.</param>
    /// <returns>Строка из пример "52 года от Пробуждения".</returns>
    internal static string GetStartYearAge(int age, int realYear)
    {
        // The in-game year is the real year minus 1800. So a realYear that is 52 above 1800 gives
        // "52 год от Пробуждения".
        return (realYear - 1800) + " год от Пробуждения";
    }



    /// <summary>
    /// Получить форматированный текст рейтинга.
    /// </summary>
    /// <param name="rating">Рейтинг.</param>
    /// <returns>Строка.</returns>
    internal static string GetRatingText(SqlAdapter.Rating rating)
    {
        // Builds a multi-line rating card. The first line has the name, then either "Входил" with
        // the time since EnterOrExitDateTime and "назад", or "В гибернации" with that time and no
        // "назад". After it come the organization and tab-separated pairs of category scores,
        // ending with the total. GetTimeAgo measures against the server clock.
        return rating.CharacterName + 
            " | " + (rating.IsEnterTime ? "Входил" : "В гибернации") + " " + GetTimeAgo(rating.EnterOrExitDateTime) + (rating.IsEnterTime ? " назад" : string.Empty) +
            "\nОрганизация:\t" + rating.CorporationName +
            "\nШахтер: " + rating.Mining + "\t\tПутешественник и исследователь: " + rating.Jumps +
            "\nВоитель: " + rating.ShipKill + "\t\tПроизводственник: " + rating.Production +
            "\nАгент: " + rating.Missions + "\t\t\t\tВсего очков: " + rating.Total;
    }

    #endregion

    #endregion

    #endregion
}
