/*
 * Displays one equipment slot: its text, its icon and an optional set of extra action buttons.
 * OnEnable checks references and, when extra buttons exist, sets WithButtons and disables each of
 * them. InitItem fills the slot and wires its main click. SetButton later enables a chosen extra
 * button and attaches its action. Icons are tinted white for a filled slot and black for an empty
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentSlotUI : MonoBehaviour
{
    [SerializeField]
    private Text _slotText;

    [SerializeField]
    private Text _slotText2;

    [SerializeField]
    private Image _slotIcon;

    [SerializeField]
    private Image _backgroundImage;

    [SerializeField]
    private Button _thisItemButton;

    /// <summary>
    /// Extra action buttons, addressed by list index. They start disabled and stay so until
    /// SetButton is called for them.
    /// </summary>
    [SerializeField]
    private List<Button> _buttonsList;

    private bool _withButtons;
    private bool _slotIsNotEmpty;


    private static Color32 _selectedColor = new Color32(241,189,0,255);
    private static Color32 _unselectedColor = new Color32(165, 239, 237, 255);

    [SerializeField]
    private Color _textActiveColor = Color.white;

    [SerializeField]
    private Color _textNotActiveColor = Color.black;

    /// <summary>
    /// True only when at least one extra button was present at OnEnable.
    /// </summary>
    internal bool WithButtons
    {
        get
        {
            return _withButtons;
        }        
    }

    private void OnEnable()
    {
        if (!_slotText)
        {
            Debug.Log("_slotText is not set.");
            this.enabled = false;
        }
        if (!_slotText2)
        {
            Debug.Log("_slotText2 is not set.");
            this.enabled = false;
        }
        if (!_slotIcon)
        {
            Debug.Log("_slotIcon is not set.");
            this.enabled = false;
        }
        if (!_backgroundImage)
        {
            Debug.Log("_backgroundImage is not set.");
            this.enabled = false;
        }
        if (!_thisItemButton)
        {
            Debug.Log("_thisItemButton is not set.");
            this.enabled = false;
        }
        // Applies on every enable, so each extra button becomes disabled again whenever the slot
        // is re-enabled.
        if (_buttonsList != null && _buttonsList.Count > 0)
        {
            _withButtons = true;
            for (int i = 0; i < _buttonsList.Count; i++)
            {
                SetButtonActive(i, false);
            }
        }
    }

    internal void InitItem(Action actionForItemClick, string text, string text2, SpriteTypeEnum spriteType, string imageName, bool slotIsNotEmpty)
    {
        // AddListener adds to any earlier listeners on this button, so calling InitItem again on
        // the same slot runs every action given so far.
        _thisItemButton.onClick.AddListener(() => { actionForItemClick(); });
        _slotText.text = text;
        _slotText2.text = text2;

        SpriteHelper.LoadPicture(spriteType, imageName, _slotIcon);

        _slotIsNotEmpty = slotIsNotEmpty;

        // A black tint makes an empty slot's icon a silhouette, while a filled slot shows the
        // sprite's own colours.
        _slotIcon.color = slotIsNotEmpty ? Color.white : Color.black;
    }

    /// <summary>
    /// buttonIndex must lie within _buttonsList, or indexing throws. The button's image is tinted
    /// with the text colours, white when active and black when not.
    /// </summary>
    internal void SetButtonActive(int buttonIndex, bool isActive)
    {
        _buttonsList[buttonIndex].interactable = isActive;
        _buttonsList[buttonIndex].image.color = isActive ? _textActiveColor : _textNotActiveColor;
    }

    /// <summary>
    /// Enables the button before adding the listener. As with InitItem, repeated calls for one
    /// index add more actions.
    /// </summary>
    internal void SetButton(int buttonIndex, Action actionForItemClick)
    {
        SetButtonActive(buttonIndex, true);
        _buttonsList[buttonIndex].onClick.AddListener(() => { actionForItemClick(); });
    }
}
