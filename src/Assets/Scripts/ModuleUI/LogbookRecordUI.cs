/*
 * Holds references for one logbook row and fills in the derived ones once: the button's image, the
 * title text under the button, and the level and count texts found among children. Init runs from
 * OnEnable or from StartInit, whichever comes first, and a flag makes the lookups and the default
 * "1" texts happen only once. SetContactBackgroundColor then recolors the row for the selected or
 * unselected state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogbookRecordUI : MonoBehaviour
{
    [SerializeField]
    internal Image BackgroundImage;
    [SerializeField]
    internal Button SlotButton;
    internal Image SlotButtonImage;

    internal Text TitleText;
    [SerializeField]
    internal Image _textBackgroundImage;
    [SerializeField]
    internal Image EquipmentLevelImage;

    internal Text SlotLevelText;
    internal Text EquipmentLevelText;

    [SerializeField]
    internal GameObject SlotLevel;

    [SerializeField]
    internal GameObject CountBackground;
    internal Text CountText;

    /// <summary>
    /// Static, so every row shares these two colors, read from ColorHelper once.
    /// </summary>
    private static Color32 _selectedContactColor = ColorHelper.FastIconSelectColor;
    private static Color32 _unselectedContactColor = ColorHelper.FastIconUnselectColor_icon;
    /// <summary>
    /// True until Init has run; this is what makes Init a one-time step.
    /// </summary>
    private bool _init = true;

    void OnEnable()
    {
        if (!BackgroundImage)
        {
            Debug.Log("BackgroundImage is not set.");
            enabled = false;
        }
        if (!SlotButton)
        {
            Debug.Log("SlotButton is not set.");
            enabled = false;
        }
        if (!CountBackground)
        {
            Debug.Log("CountBackground is not set.");
            enabled = false;
        }
        if (!EquipmentLevelImage)
        {
            Debug.Log("EquipmentLevelImage is not set.");
            enabled = false;
        }
        // Init runs even when a check above has disabled the component.
        Init();
    }

    private void Init()
    {
        if (_init)
        {
            _init = false;
            SlotButtonImage = SlotButton.GetComponent<Image>();
            TitleText = SlotButton.GetComponentInChildren<Text>();

            CountText = CountBackground.GetComponentInChildren<Text>();
            CountText.text = "1";
            CountBackground.gameObject.SetActive(true);

            EquipmentLevelText = EquipmentLevelImage.GetComponentInChildren<Text>();
            if (EquipmentLevelText != null)
            {
                EquipmentLevelText.text = "1";
            }
        }
    }

    /// <summary>
    /// Lets other code run the one-time setup before the row is first enabled; once it has run,
    /// further calls do nothing.
    /// </summary>
    internal void StartInit()
    {
        Init();
    }

    internal void SetContactBackgroundColor(bool isCurrentSelectedContact)
    {
        // The row background and the text background get the same color so they read as one block.
        if (isCurrentSelectedContact)
        {
            BackgroundImage.color = _selectedContactColor;
            _textBackgroundImage.color = _selectedContactColor;
        }
        else
        {
            BackgroundImage.color = _unselectedContactColor;
            _textBackgroundImage.color = _unselectedContactColor;
        }
    }

}
