/*
 * One beacon light. Each StartLightTrigger call flips its on state and paints the sprite with
 * _activeColor when on and black when off.
 */
using UnityEngine;

public class LightingBlockLogic : MonoBehaviour
{
    #region variables

    [SerializeField]
    private SpriteRenderer _imageSprite;

    /// <summary>
    /// The initial on state comes from the Inspector, and the first trigger inverts it.
    /// </summary>
    [SerializeField]
    private bool _isActiveNow;
    [SerializeField]
    private Color _activeColor = Color.white;

    #endregion

    #region unity functions

    private void OnEnable()
    {
        if (!_imageSprite)
        {
            Debug.Log("_imageSprite is not set");
            enabled = false;
        }
    }

    #endregion

    #region functions

    internal void StartLightTrigger()
    {
        _isActiveNow = !_isActiveNow;
        SetActive(_isActiveNow);
    }

    private void SetActive(bool isActive)
    {
        _imageSprite.color = isActive ? _activeColor : Color.black;
    }

    #endregion
}
