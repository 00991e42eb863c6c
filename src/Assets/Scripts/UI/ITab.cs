/// <summary>
/// Вкладка в TabControllerUI.
/// </summary>
internal interface ITab
{
    bool Active { get; set; }

    bool IsDisabled { get; }

    void InitTab(TabTitleButton tabTitleButton);

    void UpdateTabTitle();
}
