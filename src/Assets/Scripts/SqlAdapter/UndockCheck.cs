/*
 * Builds and evaluates the list of checks a ship must pass before leaving the dock.
 * InitUndockCheckList creates one entry per UndockCheckType, all passed, and leaves out the two
 * server-side checks unless asked for them. CheckShipSystems then updates the entries in place
 * from the fitted equipment and the current armour and fuel, and last sets Summary from all other
 * entries. Types it does not handle, such as CheckByDockAdmin, keep whatever values they already
 * hold. Warnings never block: Summary looks only at CheckIsOk.
 */
using System.Collections.Generic;
using System.Linq;

namespace SqlAdapter
{
    /// <summary>
    /// Проверка корабля перед выходом из дока.
    /// </summary>
    public class UndockCheck
    {
        /// <summary>
        /// Enum.GetValues returns these sorted by value, so the list built in InitUndockCheckList
        /// follows these numbers.
        /// </summary>
        public enum UndockCheckType
        {
            Summary = 0,
            CheckByDockAdmin = 1,
            LifeSupportSystem = 2,
            Sensor = 3,
            Drive = 4,
            Reactor = 5,
            CPU = 6,
            FuelTank = 7,
            ShieldGenerator = 8,
            Cargo = 9,
            CurrentCPU = 10,
            CurrentPowerGrid = 11,
            CurrentArmor = 12,
            FuelValue = 13,
            LowEmptyCargo = 14,
        }

        public UndockCheckType CheckType;
        /// <summary>
        /// Проверка пройдена.
        /// </summary>
        public bool CheckIsOk;
        /// <summary>
        /// Предупреждение: выход из дока возможен.
        /// </summary>
        public bool IsWarning;

        /// <summary>
        /// Список проверок, все пока пройдены.
        /// </summary>
        /// <param name="withServerChecks">Добавить проверки, данные для которых есть только у сервера (администратор дока, заполнение трюма).</param>
        public static List<UndockCheck> InitUndockCheckList(bool withServerChecks)
        {
            var checkList = new List<UndockCheck>();
            foreach (UndockCheckType checkType in System.Enum.GetValues(typeof(UndockCheckType)))
            {
                // Of the 15 types, 13 remain without server checks.
                if (!withServerChecks && (checkType == UndockCheckType.CheckByDockAdmin || checkType == UndockCheckType.LowEmptyCargo))
                {
                    continue;
                }
                // Every entry starts passed, with no warning.
                checkList.Add(new UndockCheck { CheckType = checkType, CheckIsOk = true });
            }
            return checkList;
        }

        /// <summary>
        /// Проверка оборудования и текущих значений корабля.
        /// </summary>
        /// <param name="isCargoAlmostFull">Трюм сильно заполнен (предупреждение LowEmptyCargo).</param>
        public static void CheckShipSystems(ref List<UndockCheck> checkList, List<ShipEquipment> shipEquipment, string shipType, ShipCurrentValues currentValues, bool isCargoAlmostFull)
        {
            // The distinct groups of the fitted items; empty slots (Item null) are ignored, and
            // duplicate items count once.
            var fittedGroups = new HashSet<ItemGroupEnum>(shipEquipment.Where(item => item.Item != null).Select(item => item.Item.Group));
            // Both maxima are computed once before the loop and used only by the armour and fuel
            // checks.
            int maxArmor = StaticValues.GetMaxArmor(shipType, shipEquipment);
            int maxFuel = StaticValues.GetMaxFuel(shipEquipment);

            foreach (var check in checkList)
            {
                switch (check.CheckType)
                {
                    case UndockCheckType.LifeSupportSystem:
                        check.CheckIsOk = fittedGroups.Contains(ItemGroupEnum.LifeSupportSystem);
                        break;
                    case UndockCheckType.Sensor:
                        check.CheckIsOk = fittedGroups.Contains(ItemGroupEnum.Sensor);
                        break;
                    case UndockCheckType.Drive:
                        check.CheckIsOk = fittedGroups.Contains(ItemGroupEnum.Drive);
                        break;
                    case UndockCheckType.Reactor:
                        // The reactor check passes on an item of the EnergyGenerator group.
                        check.CheckIsOk = fittedGroups.Contains(ItemGroupEnum.EnergyGenerator);
                        break;
                    case UndockCheckType.CPU:
                        check.CheckIsOk = fittedGroups.Contains(ItemGroupEnum.CPU);
                        break;
                    case UndockCheckType.FuelTank:
                        check.CheckIsOk = fittedGroups.Contains(ItemGroupEnum.FuelTank);
                        break;
                    case UndockCheckType.ShieldGenerator:
                        // A missing shield or cargo slot only warns, and CheckIsOk keeps its value
                        // from Init.
                        check.IsWarning = !fittedGroups.Contains(ItemGroupEnum.ShieldGenerator);
                        break;
                    case UndockCheckType.Cargo:
                        check.IsWarning = !fittedGroups.Contains(ItemGroupEnum.CargoSlot);
                        break;
                    case UndockCheckType.CurrentCPU:
                        // The limit is inclusive: a current CPU of 40 against a maximum of 40
                        // passes, while 41 fails.
                        check.CheckIsOk = StaticValues.GetCurrentCPU(shipEquipment) <= StaticValues.GetMaxCPU(shipEquipment);
                        break;
                    case UndockCheckType.CurrentPowerGrid:
                        // Unlike CPU, the power grid maximum comes from the ship type, not from
                        // the equipment.
                        check.CheckIsOk = StaticValues.GetCurrentMinimumPowerGrid(shipEquipment) <= StaticValues.GetMaxPowerGrid(shipType);
                        break;
                    case UndockCheckType.CurrentArmor:
                        check.CheckIsOk = currentValues.CurrentArmor > 0;
                        // With no armour the check fails. For example, 50 of a maximum of 100
                        // passes with a warning, and 100 passes cleanly; a failed check never
                        // warns.
                        check.IsWarning = check.CheckIsOk && currentValues.CurrentArmor < maxArmor;
                        break;
                    case UndockCheckType.FuelValue:
                        check.CheckIsOk = currentValues.CurrentFuel > 0;
                        // Fuel follows the same rule as armour: zero fails, and a partly filled
                        // tank passes with a warning.
                        check.IsWarning = check.CheckIsOk && currentValues.CurrentFuel < maxFuel;
                        break;
                    case UndockCheckType.LowEmptyCargo:
                        // Only a warning, and present only when the list was built with server
                        // checks.
                        check.IsWarning = isCargoAlmostFull;
                        break;
                }
            }

            // Summary can be missing from a list built by other code; FirstOrDefault then returns
            // null and the step is skipped.
            var summary = checkList.FirstOrDefault(item => item.CheckType == UndockCheckType.Summary);
            if (summary != null)
            {
                // Summary leaves itself out, so its previous value does not count. All is true
                // when no other entries exist, and only CheckIsOk counts, whatever the warnings
                // say.
                summary.CheckIsOk = checkList.Where(item => item != summary).All(item => item.CheckIsOk);
            }
        }
    }
}
