/*
 * Colours a tab header's icon and label as selected, unselected or disabled, and exposes its
 * button to TabControllerUI. OnEnable caches the label Text found under the button, which
 * InitTabTitle and both setters use, so it has to run before they are called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabTitleButton : MonoBehaviour
{
    [SerializeField]
    private Image _iconImage;

    [SerializeField]
    internal Button TitleButton;

    private Text _titleText;
    internal bool IsActiveTab = false;
    internal bool IsDisabledTab = false;

    internal void InitTabTitle(FastUIType fastUIType)
    {
        _titleText.text = TextHelper.GetTitleForFastUI(fastUIType);
        FastPanelUIViewLogic.SetIconByFastUIType(fastUIType, _iconImage);
        // Each newly set up header starts unselected and enabled.
        SetActive(false);
        SetDisabled(false);
    }

    internal void SetActive(bool isActive)
    {
        IsActiveTab = isActive;
        _iconImage.color = IsActiveTab ? ColorHelper.FastIconSelectColor_icon : ColorHelper.FastIconUnselectColor_icon;
        _titleText.color = IsActiveTab ? ColorHelper.FastIconSelectColor : ColorHelper.FastIconUnselectColor;
    }

    /// <summary>
    /// Disabled colours override the active state; clearing the flag reapplies the colours for the
    /// stored IsActiveTab.
    /// </summary>
    internal void SetDisabled(bool isDisabled)
    {
        IsDisabledTab = isDisabled;
        if (IsDisabledTab)
        {
            _iconImage.color = ColorHelper.FastIconDisabledColor;
            _titleText.color = ColorHelper.FastIconDisabledColor;
        }
        else
        {
            SetActive(IsActiveTab);
        }
    }

    private void OnEnable()
    {
        if (!_iconImage)
        {
            Debug.Log("_iconImage is not set.");
            enabled = false;
        }

        if (!TitleButton)
        {
            Debug.Log("TitleButton is not set.");
            enabled = false;
        }
        else
        {
            _titleText = TitleButton.GetComponentInChildren<Text>();
            if (!_titleText)
            {
                Debug.Log("_titleText is not set.");
                enabled = false;
            }
        }
    }
}
