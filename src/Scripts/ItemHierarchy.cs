using System.Collections.Generic;
using SqlAdapter;

/// <summary>
/// Узел дерева каталога (рынок, навыки, чертежи).
/// </summary>
internal class ItemHierarchy
{
    internal int Id;

    /// <summary>
    /// Id родительского узла, -1 для верхнего уровня.
    /// </summary>
    internal int ParentId;

    internal string NodeName;

    internal string Description;

    /// <summary>
    /// Группа предметов (ItemGroupEnum) или служебное имя узла.
    /// </summary>
    internal string Group;

    internal string ImageName;

    internal List<Item> NodeItems;
}
