/*
 * Drives a quick-access icon button with an optional title and two count badges. OnEnable checks
 * references, shows or hides the button's child title according to _withTitle, and resets both
 * badges to hidden with text "0". SetNewCount updates one badge: a positive value is written and
 * shown, and zero or less hides it. SetColorForIcon switches the icon between the shared selected
 * and unselected colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class FastUIItem : MonoBehaviour
{
    [SerializeField]
    internal Button Button;

    [SerializeField]
    internal Image Icon;

    /// <summary>
    /// Found in OnEnable as the first Text under Button; it stays null when the button has none.
    /// </summary>
    internal Text Title;

    [SerializeField]
    private bool _withTitle;

    [SerializeField]
    private GameObject _countBlock;

    [SerializeField]
    private GameObject _count2Block;

    private Text _countText;
    private Text _count2Text;    

    private void OnEnable()
    {
        if(!Button)
        {
            Debug.Log("Button is not set.");
            this.enabled = false;
        }
        else
        {
            Title = Button.GetComponentInChildren<Text>();
            if(Title != null)
            {
                Title.gameObject.SetActive(_withTitle);
            }
        }
        if (!Icon)
        {
            Debug.Log("Icon is not set.");
            this.enabled = false;
        }
        if (!_countBlock)
        {
            Debug.Log("_countBlock is not set.");
            this.enabled = false;
        }
        else
        {
            _countText = _countBlock.GetComponentInChildren<Text>();
            // Badges start hidden on every enable, so counts shown before a disable must be set
            // again.
            _countBlock.SetActive(false);
            if (_countText != null)
            {
                _countText.text = "0";
            }
        }
        if (!_count2Block)
        {
            Debug.Log("_count2Block is not set.");
            this.enabled = false;
        }
        else
        {
            _count2Text = _count2Block.GetComponentInChildren<Text>();
            _count2Block.SetActive(false);
            if (_count2Text != null)
            {
                _count2Text.text = "0";
            }
        }
    }


    internal void SetColorForIcon(bool isActiveItem)
    {
        Icon.color = isActiveItem ? ColorHelper.FastIconSelectColor_icon : ColorHelper.FastIconUnselectColor_icon;
    }

    /// <summary>
    /// blockIndex 2 selects the second badge, and any other value selects the first. For example,
    /// SetNewCount(3) shows "3" on the first badge, and SetNewCount(0, 2) hides the second badge
    /// while keeping its last number in the Text.
    /// </summary>
    internal void SetNewCount(int newValue, int blockIndex = 1)
    {
        switch(blockIndex)
        {
            case 2:
                {
                    if (newValue > 0)
                    {
                        _count2Text.text = newValue.ToString();
                    }
                    _count2Block.SetActive(newValue > 0);
                    break;
                }

            default:
                {
                    if (newValue > 0)
                    {
                        _countText.text = newValue.ToString();
                    }
                    _countBlock.SetActive(newValue > 0);
                    break;
                }
        }
    }
    
}
