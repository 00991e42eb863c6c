/// <summary>
/// Список предметов: трюм, склад, обломок или контейнер.
/// </summary>
internal enum ItemListType
{
    Cargo,
    Storage,
    ContainerOrWreck
}
