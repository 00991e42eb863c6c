/*
 * Checks the serialized references of a skill slot each time it is enabled and resets what it
 * shows: the level or count label to "1" and the progress fill to empty. Equipment mode uses the
 * slot-level badge; otherwise the count badge is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class LearningSkillUI : MonoBehaviour
{

	[SerializeField]
	internal Image          BackgroundImage;

	[SerializeField]
	internal Button         SlotButton;

	internal Image SlotButtonImage;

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

	[SerializeField]
	internal Image ProgressImage;

	[SerializeField]
	private bool _isEquipmentMode;
	
	/// <summary>
	/// Each missing reference is logged and disables the component, but checking continues, so a
	/// single enable reports every missing reference.
	/// </summary>
	private void OnEnable()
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
		else
		{
			// The button image and the label texts are not serialized, so they are looked up from
			// the components here.
			SlotButtonImage = SlotButton.GetComponent<Image>();
		}

		if (_isEquipmentMode)
		{
			if (!SlotLevel)
			{
				Debug.Log("SlotLevel is not set.");
				enabled = false;
			}
			else
			{
				SlotLevel.gameObject.SetActive(true);
			}

			if (!SlotLevelImage)
			{
				Debug.Log("SlotLevelImage is not set.");
				enabled = false;
			}
			else
			{
				SlotLevelText = SlotLevelImage.GetComponentInChildren<Text>();
				SlotLevelText.text = "1";
			}
		}
		else if (!CountBackground)
		{
			Debug.Log("CountBackground is not set.");
			enabled = false;
		}
		else if(!CountText)
		{
			// The count label is looked up only while it is not cached yet, so later enables leave
			// its text and badge as they are.
			CountText = CountBackground.GetComponentInChildren<Text>();
			CountText.text = "1";
			CountBackground.gameObject.SetActive(true);
		}

		if (!EquipmentLevelImage)
		{
			Debug.Log("EquipmentLevelImage is not set.");
			enabled = false;
		}
		else
		{
			EquipmentLevelText = EquipmentLevelImage.GetComponentInChildren<Text>();
			// If the equipment level image has no child Text, its label is simply skipped.
			if (EquipmentLevelText != null)
			{
				EquipmentLevelText.text = "1";
			}
		}

		if (!ProgressImage)
		{
			Debug.Log("ProgressImage is not set.");
			enabled = false;
		}
		else
		{
			ProgressImage.fillAmount = 0f;
		}
	}
}
