/// <summary>
/// Base for a tab view that keeps its active flag in step with its TabTitleButton: setting Active
/// shows or hides both the view and its header and then calls the subclass's UpdateTab, and InitTab
/// must run first because both setters use the header it stores.
/// </summary>
internal abstract class TabUI : BaseUIViewLogic, ITab
{
    protected TabTitleButton _tabTitleButton;

    private bool _active;

    public abstract FastUIType TabType { get; }

    public virtual bool IsDisabled => false;

    public virtual bool Active
    {
        get { return _active; }
        set
        {
            _active = value;
            SetActive(_active);
            UpdateTab();
        }
    }

    internal override void SetActive(bool active)
    {
        _tabTitleButton.SetActive(active);
        base.SetActive(active);
        if (active)
            NeedUpdate = true;
    }

    internal void SetDisabled(bool disabled)
    {
        // This only deactivates a tab that is currently active; SetDisabled(false) does nothing,
        // and unlike the Active setter it does not call UpdateTab.
        if (_active && disabled)
        {
            _active = false;
            SetActive(false);
        }
    }

    public bool Inited { get; set; }

    public virtual void InitTab(TabTitleButton tabTitleButton)
    {
        Inited = true;
        _tabTitleButton = tabTitleButton;
        _tabTitleButton.InitTabTitle(TabType);
    }

    public void UpdateTabTitle()
    {
        _tabTitleButton.SetDisabled(IsDisabled);
    }

    public abstract void UpdateTab();
}
