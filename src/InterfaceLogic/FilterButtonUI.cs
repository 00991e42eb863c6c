/*
 * Shows one filter toggle button with an icon and a title. StartInit attaches the click action,
 * sets the title, loads the icon sprite and applies the starting state. SetFilterActive recolours
 * the icon with the serialized colours and the title with the shared ColorHelper colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterButtonUI : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _title;

    [SerializeField]
    private Color32 _activeColor = Color.white;

    [SerializeField]
    private Color32 _notActiveColor = Color.black;

    private bool _isActive = true;

    private void OnEnable()
    {
        if (!_button)
        {
            Debug.Log("_button is not set.");
            this.enabled = false;
        }
        if (!_icon)
        {
            Debug.Log("_icon is not set.");
            this.enabled = false;
        }
        if (!_title)
        {
            Debug.Log("_title is not set.");
            this.enabled = false;
        }
    }

    /// <summary>
    /// Each call adds clickAction to the button's existing listeners, so it is meant to run once
    /// per button.
    /// </summary>
    internal void StartInit(bool isActive, string titleText, SpriteTypeEnum spriteType, string imageName, UnityEngine.Events.UnityAction clickAction)
    {
        _button.onClick.AddListener(clickAction);
        _title.text = titleText;
        SpriteHelper.LoadPicture(spriteType, imageName, _icon);
        SetFilterActive(isActive);        
    }

    /// <summary>
    /// Only changes colours and the stored flag. The button stays clickable in both states.
    /// </summary>
    internal void SetFilterActive(bool isActive)
    {
        _isActive = isActive;
        _icon.color = isActive ? _activeColor : _notActiveColor;
        _title.color = isActive ? ColorHelper.FastIconSelectColor : ColorHelper.FastIconUnselectColor;
    }
}
