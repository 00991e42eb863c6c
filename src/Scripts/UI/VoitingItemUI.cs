/*
 * Holds the widgets of one row in a voting list. OnEnable logs and disables on any missing
 * reference, and two setters highlight the row in one of two colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoitingItemUI : MonoBehaviour
{
    [SerializeField]
    internal Image       LogoImage;

    [SerializeField]
    internal Text CurrentText;

    [SerializeField]
    internal Text CountText;

    [SerializeField]
    private Image _backgroundImage;

    [SerializeField]
    private Image _avatarBackgroundImage;

    [SerializeField]
    internal Button         ItemButton;

    /// <summary>
    /// Static, so every row shares the same two highlight colours.
    /// </summary>
    private static Color32 _selectedRatingColor = new Color32(70, 126, 48, 255);

    private static Color32 _selectedRatingColorNew = new Color32(70, 141, 201, 255);

    /// <summary>
    /// Each missing reference is logged and disables the component, but the remaining checks still
    /// run, so all gaps are reported.
    /// </summary>
    private void OnEnable()
    {
        if (!CurrentText)
        {
            Debug.Log("CurrentText is not set.");
            enabled = false;
        }

        if (!CountText)
        {
            Debug.Log("CountText is not set.");
            enabled = false;
        }

        if (!_backgroundImage)
        {
            Debug.Log("_backgroundImage is not set.");
            enabled = false;
        }

        if (!_avatarBackgroundImage)
        {
            Debug.Log("_avatarBackgroundImage is not set.");
            enabled = false;
        }

        if (!ItemButton)
        {
            Debug.Log("ItemButton is not set.");
            enabled = false;
        }

        if (!LogoImage)
        {
            Debug.Log("LogoImage is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Colours both backgrounds only when true; false leaves the current colours in place.
    /// </summary>
    internal void SetRatingBackgroundColor(bool isCurrentCharacter)
    {
        if (isCurrentCharacter)
        {
            _backgroundImage.color = _selectedRatingColor;
            _avatarBackgroundImage.color = _selectedRatingColor;
        }
    }
    
    /// <summary>
    /// Same as SetRatingBackgroundColor but with the blue highlight colour.
    /// </summary>
    internal void SetRatingBackgroundColorNew(bool isCurrentCharacter)
    {
        if (isCurrentCharacter)
        {
            _backgroundImage.color = _selectedRatingColorNew;
            _avatarBackgroundImage.color = _selectedRatingColorNew;
        }
    }
}
