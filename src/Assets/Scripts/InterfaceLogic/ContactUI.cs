/*
 * Holds references for one contact row in a list and sets its selected and online look. OnEnable
 * checks the required references and then runs Init, which once caches the slot button's Image and
 * child Text and the equipment level label, setting that label to "1". StartInit runs the same
 * one-time caching for callers that need the cached references without waiting for OnEnable, and
 * the _init flag keeps the two paths from repeating the work.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContactUI : MonoBehaviour
{
    [SerializeField]
    internal Image BackgroundImage;

    [SerializeField]
    internal Button SlotButton;
    internal Image SlotButtonImage;
    internal Text TitleText;

    [SerializeField]
    internal Image SlotLevelImage;

    [SerializeField]
    internal Image EquipmentLevelImage;

    [SerializeField]
    internal Image OnlineIndicator;

    internal Text SlotLevelText;
    internal Text EquipmentLevelText;

    [SerializeField]
    internal GameObject SlotLevel;

    /// <summary>
    /// Shared by all rows: green-tinted for the selected contact and dark grey for the others.
    /// </summary>
    private static Color32 _selectedContactColor = new Color32(70, 126, 48, 255);
    private static Color32 _unselectedContactColor = new Color32(67, 67, 67, 255);

    private bool _init = true;
    private void OnEnable()
    {
        // Only these three references are checked. SlotLevelImage and OnlineIndicator are used by
        // the colour methods without a check.
        if(!BackgroundImage)
        {
            Debug.Log("BackgroundImage is not set.");
            this.enabled = false;
        }
        if (!SlotButton)
        {
            Debug.Log("SlotButton is not set.");
            this.enabled = false;
        }
        if (!EquipmentLevelImage)
        {
            Debug.Log("EquipmentLevelImage is not set.");
            this.enabled = false;
        }
        Init();
    }

    private void Init()
    {
        if (_init)
        {
            _init = false;
            // The title and level texts are found as children, so each is the first Text found
            // under its object.
            SlotButtonImage = SlotButton.GetComponent<Image>();
            TitleText = SlotButton.GetComponentInChildren<Text>();
            EquipmentLevelText = EquipmentLevelImage.GetComponentInChildren<Text>();
            // The level label is optional; when EquipmentLevelImage has no child Text, no default
            // value is set.
            if (EquipmentLevelText != null)
            {
                EquipmentLevelText.text = "1";
            }
        }
    }
    
    internal void StartInit()
    {
        Init();
    }

    internal void SetOnlineIndicator(bool setOnline)
    {
        OnlineIndicator.color = setOnline ? Color.green : Color.red;
    }

    /// <summary>
    /// The background and the slot level image always take the same colour, so a row's parts stay
    /// matched.
    /// </summary>
    internal void SetContactBackgroundColor(bool isCurrentSelectedContact)
    {
        if (isCurrentSelectedContact)
        {
            BackgroundImage.color = _selectedContactColor;
            SlotLevelImage.color = _selectedContactColor;
        }
        else
        {
            BackgroundImage.color = _unselectedContactColor;
            SlotLevelImage.color = _unselectedContactColor;
        }
    }
}
