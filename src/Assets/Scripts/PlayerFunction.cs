/*
 * Switches ship modules on and off by slot number. The slot number indexes only the equipment
 * entries that hold an item whose group StaticValues marks as activatable. It is a position in
 * that filtered list, not in UserShipEquipment.
 */
using System.Linq;
using SqlAdapter;
using UnityEngine;

internal class PlayerFunction: MonoBehaviour
{
    /// <summary>
    /// Выключает модуль установленный в слот
    /// </summary>
    /// <param name="equipmentSlotNumber"></param>
    internal static void StopModule(int equipmentSlotNumber)
    {
        if (MainDataModel.PlayerShip.UserShipEquipment.Count > 0 )
        {
            var listOfModule = MainDataModel.PlayerShip.UserShipEquipment
                                            .Where(item => item.Item != null && StaticValues.IsModuleForActive(item.Item.Group))
                                            .ToList();
            // Example: if entries 0 and 2 qualify and entry 1 has no item, slot 1 selects entry 2.
            // The Count check covers the unfiltered list, so a number past the filtered list
            // throws ArgumentOutOfRangeException.
            var currentEquipment = listOfModule[equipmentSlotNumber];
            // Turns the module off and drops any target it had, so a later start begins without
            // one.
            currentEquipment.IsActiveNow = false;
            //обнулить таргет
            if (currentEquipment.Target != null)
            {
                currentEquipment.Target = null;
            }
        }
    }

    /// <summary>
    /// Активирует использование оборудования без цели
    /// </summary>
    internal static void StartUseEquipmentWithoutTarget(int numberOfEquipmentSlot)
    {
        if (MainDataModel.PlayerShip.UserShipEquipment.Count > 0)
        {
            var listOfModule = MainDataModel.PlayerShip.UserShipEquipment
                                    .Where(item => item.Item != null && StaticValues.IsModuleForActive(item.Item.Group))
                                    .ToList();
            var currentEquipment = listOfModule[numberOfEquipmentSlot];
            currentEquipment.IsActiveNow = true;
        }
    }
}
