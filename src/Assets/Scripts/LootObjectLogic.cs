/*
 * Base for objects that can be looted. It adds Loot to the Unselect and Target actions offered on
 * selection, and subclasses such as ContainerLogic inherit that menu.
 */
using System.Collections.Generic;

internal class LootObjectLogic : BasicSpaceObject
{
    #region functions

    //возможные действия для объекта
    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum>()
        {
            FunctionTypeEnum.Unselect,
            FunctionTypeEnum.Target,
            FunctionTypeEnum.Loot
        };
    }

    #endregion
}
