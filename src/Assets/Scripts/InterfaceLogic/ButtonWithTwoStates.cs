/*
 * Switches a UI button between an active and an inactive look. It enables or disables the button,
 * cross-fades two overlaid images, recolours up to two text labels, and can tint an optional extra
 * image. Start applies the serialized _isActive state. ChangeActiveState covers images and texts,
 * while ChangeImageForState covers images alone, for buttons set to _onlyImages.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWithTwoStates : MonoBehaviour
{
    [SerializeField]
    private Button _thisButton;

    /// <summary>
    /// When true, Start changes only images and leaves the texts alone, so _textField1 is not
    /// needed.
    /// </summary>
    [SerializeField]
    private bool _onlyImages = false;

    [SerializeField]
    private Image _imageForActiveStatus;
    [SerializeField]
    private Image _imageForDisabledStatus;

    [SerializeField]
    private Text _textField1;
    /// <summary>
    /// Optional second label; every text update skips it when it is null.
    /// </summary>
    [SerializeField]
    private Text _textField2;

    [SerializeField]
    private bool _withAnotherImage;
    [SerializeField]
    private Image _anotherImage;

    [SerializeField]
    private bool _isActive = true;

    [SerializeField]
    private Color _textActiveColor = Color.white;

    [SerializeField]
    private Color _textNotActiveColor = Color.black;

    /// <summary>
    /// Tint for _anotherImage when inactive: light grey at about half opacity (alpha 128 of 255).
    /// </summary>
    [SerializeField]
    private Color _hideMask = new Color32(200,200,200,128);

    /// <summary>
    /// The two images are swapped by colour alone: opaque white shows one, fully transparent hides
    /// the other.
    /// </summary>
    private Color _visibleColor = new Color(1f, 1f, 1f, 1f);
    private Color _hideColor = new Color(0f, 0f, 0f, 0f);

    void Start()
    {
        if (_onlyImages)
        {
            ChangeImageForState(_isActive);
        }
        else
        {
            // Keeps the labels' current text and changes only their colour and the images.
            ChangeActiveState(_isActive, _textField1.text, _textField2 != null ? _textField2.text : string.Empty);
        }
        ChangeActiveStateForAnotherImage(_isActive);
    }

    internal void SetAnotherImage(SpriteTypeEnum spriteType, string spriteName)
    {
        SpriteHelper.LoadPicture(spriteType, spriteName, _anotherImage);
    }

    /// <summary>
    /// The active image is shown when isActive is true and the disabled image otherwise. Both
    /// images must be set.
    /// </summary>
    internal void ChangeImageForState(bool isActive)
    {
        if (_thisButton != null)
        {
            _thisButton.interactable = isActive;
        }

        ChangeActiveStateForAnotherImage(isActive);

        _imageForActiveStatus.color = isActive ? _visibleColor : _hideColor;
        _imageForDisabledStatus.color = isActive ? _hideColor : _visibleColor;
    }

    /// <summary>
    /// Also calls ChangeImageForState, so one call updates interactability, images, the extra image
    /// and the text colours together.
    /// </summary>
    internal void ChangeActiveState(bool isActive, string text1, string text2)
    {
        if (_thisButton != null)
        {
            _thisButton.interactable = isActive;
        }

        ChangeImageForState(isActive);

        _textField1.color = isActive ? _textActiveColor : _textNotActiveColor;
        _textField1.text = text1;
        if (_textField2 != null)
        {
            _textField2.color = isActive ? _textActiveColor : _textNotActiveColor;
            _textField2.text = text2;
        }
    }

    /// <summary>
    /// Has an effect only when _withAnotherImage is set. In that case _anotherImage must be
    /// assigned.
    /// </summary>
    private void ChangeActiveStateForAnotherImage(bool isActive)
    {
        if (_withAnotherImage)
        {
            _anotherImage.color = isActive ? _visibleColor : _hideMask;
        }
    }
}
