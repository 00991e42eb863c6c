using SqlAdapter;
using System.Collections.Generic;

namespace SqlAdapter
{
    public static class EquipmentHelper
    {
        /// <summary>
        /// Метод проверяет значение параметра текущей энергии и не допускает при пересчете превышения максимального значения.
        /// </summary>
        /// <param name="currentEnergy">Параметр текущей энергии</param>
        /// <param name="userShipEquipment">Коллекция оборудования корабля пользователя</param>
        /// <returns>Допустимое значения параметра текущей энергии на основании хараактеристик оборудования корабля</returns>
        public static int CheckCurrentEnergyForOutOfRangeByEquipment(int currentEnergy, List<ShipEquipment> userShipEquipment)
        {
            // Only an upper bound is applied: a negative value comes back unchanged.
            int maxEnergy = StaticValues.GetMaxEnergy(userShipEquipment);
            // For example, with a maximum of 150, a value of 200 becomes 150 and 120 stays 120.
            if (currentEnergy > maxEnergy)
            {
                currentEnergy = maxEnergy;
            }
            return currentEnergy;
        }

        /// <summary>
        /// Метод проверяет значение параметра текущего щита и не допускает при пересчете превышения максимального значения.
        /// </summary>
        /// <param name="currentShield">Параметр текущего щита</param>
        /// <param name="userShipEquipment">Коллекция оборудования корабля пользователя</param>
        /// <returns>Допустимое значения параметра текущего щита на основании хараактеристик оборудования корабля</returns>
        public static int CheckCurrentShieldForOutOfRangeByEquipment(int currentShield, List<ShipEquipment> userShipEquipment)
        {
            // Only an upper bound is applied: a negative value comes back unchanged.
            int maxShield = StaticValues.GetMaxShield(userShipEquipment);
            if (currentShield > maxShield)
            {
                currentShield = maxShield;
            }
            return currentShield;
        }
    }
}
