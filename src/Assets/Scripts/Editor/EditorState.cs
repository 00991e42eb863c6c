/// <summary>
/// Режим редактора (имя приходит из кнопки интерфейса).
/// </summary>
internal enum EditorState
{
    MapEditor,
    MapEditorSystemView,
    ShipEditorMenu,
    ShipEditor,
    ShipCargoEditor
}
