/// <summary>
/// Окно, которое открывается с быстрой панели.
/// </summary>
internal class FastUI
{
    /// <summary>
    /// Which fast-panel window or tab this entry stands for.
    /// </summary>
    internal FastUIType TypeUI;

    internal bool IsActive;

    internal bool IsVisible;
}
