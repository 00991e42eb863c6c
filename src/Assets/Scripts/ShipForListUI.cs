/*
 * Holds the widgets of one ship entry in a list and colours it for selection and for the current
 * ship. OnEnable logs every missing serialized reference, and then Init caches the child texts
 * once and sets the count and level labels to "1". StartInit runs that same one-time setup on
 * demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipForListUI : MonoBehaviour
{
	[SerializeField]
	internal Image          BackgroundImage;

	[SerializeField]
	private Image _mainBackgroundImage;

	[SerializeField]
	private Image _isCurrentShipIndicator;
	
	[SerializeField]
	internal Button         SlotButton;

	internal Image SlotButtonImage;

	internal Text TitleText;

	[SerializeField]
	internal Image SlotLevelImage;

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
	/// Both colours are static, so every list entry shares the same selected and unselected
	/// colours.
	/// </summary>
	private static Color32 _selectedColor = new Color32(241, 189, 0, 255);

	private static Color32 _unselectedColor = new Color32(165, 239, 237, 255);

	/// <summary>
	/// Cleared on the first Init, so the child lookups and "1" defaults happen only once whichever
	/// caller gets there first.
	/// </summary>
	private bool _init = true;

    /// <summary>
    /// Each failed check logs and disables the component without returning, and Init is called
    /// afterwards either way.
    /// </summary>
    private void OnEnable()
    {
        if (!BackgroundImage)
        {
            Debug.Log("BackgroundImage is not set.");
            enabled = false;
        }

        if (!_mainBackgroundImage)
        {
	        Debug.Log("_mainBackgroundImage is not set.");
	        enabled = false;
        }

        if (!SlotButton)
        {
            Debug.Log("SlotButton is not set.");
            enabled = false;
        }

        if (!_isCurrentShipIndicator)
        {
	        Debug.Log("_isCurrentShipIndicator is not set.");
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

        Init();
    }

    /// <summary>
    /// Caches the button image, the title and the count and level labels found among the children.
    /// </summary>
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
    /// Lets other code trigger the one-time setup without waiting for OnEnable; a second call does
    /// nothing.
    /// </summary>
    internal void StartInit()
    {
	    Init();
    }

    /// <summary>
    /// Only toggles visibility, independent of the selection colour.
    /// </summary>
    internal void SetCurrentShipIndicator(bool isCurrentShip)
    {
	    _isCurrentShipIndicator.gameObject.SetActive(isCurrentShip);
    }

    /// <summary>
    /// BackgroundImage always takes the colour. _mainBackgroundImage takes it too when it is a
    /// different image, and the reference check avoids colouring the same image twice.
    /// </summary>
    internal void SetBackgroundColor(bool isCurrentSelected)
    {
	    if (isCurrentSelected)
	    {
			BackgroundImage.color = _selectedColor;
			if (BackgroundImage != _mainBackgroundImage)
			{
				_mainBackgroundImage.color = _selectedColor;
			}
	    }
	    else
	    {
		    BackgroundImage.color = _unselectedColor;
		    if (BackgroundImage != _mainBackgroundImage)
		    {
			    _mainBackgroundImage.color = _unselectedColor;
		    }
	    }
    }
}
