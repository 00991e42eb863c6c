/*
 * Holds the widgets of one row in a rating list. OnEnable logs and disables on any missing
 * reference, and the setters colour the online dot and highlight the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingItemUI : MonoBehaviour
{
    [SerializeField]
    internal Image      AvatarImage;

    [SerializeField]
    internal Image      OnlineIndicator;

    [SerializeField]
    internal Image      FractionLogoImage;

    [SerializeField]
    internal Text       RatingText;

    [SerializeField]
    private Image _backgroundImage;

    [SerializeField]
    private Image _avatarBackgroundImage;

    /// <summary>
    /// Static, so all rows share these two highlight colours; the second is used by the New
    /// variant.
    /// </summary>
    private static Color32 _selectedRatingColor = new Color32(70, 126, 48, 255);

    private static Color32 _selectedRatingColorNew = new Color32(70, 141, 201, 255);

    /// <summary>
    /// Each missing reference is logged and disables the component, but the remaining checks still
    /// run, so every gap is reported.
    /// </summary>
    private void OnEnable()
    {
        if (!AvatarImage)
        {
            Debug.Log("AvatarImage is not set.");
            enabled = false;
        }
        if (!RatingText)
        {
            Debug.Log("RatingText is not set.");
            enabled = false;
        }
        if (!OnlineIndicator)
        {
            Debug.Log("OnlineIndicator is not set.");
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
    }

    /// <summary>
    /// Green for online and red for offline; only the colour changes, never the visibility.
    /// </summary>
    internal void SetOnlineIndicator(bool setOnline)
    {
        OnlineIndicator.color = setOnline ? Color.green : Color.red;
    }

    /// <summary>
    /// Colours both the row and the avatar backgrounds, but only when true; passing false leaves
    /// whatever colours they already have.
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
