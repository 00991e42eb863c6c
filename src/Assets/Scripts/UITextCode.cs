/// <summary>
/// Тексты интерфейса: ключи Resources/Text/UITexts.
/// </summary>
internal enum UITextCode
{
    TableOfContent
}
