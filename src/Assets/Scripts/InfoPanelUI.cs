/*
 * Drives the info panel for an item, ship or skill. InitInfoPanel stores the name and passes it to
 * the description, parameters and needed-skills tab views. It also sets up up to two optional
 * action buttons, and fills the title and icon from static data. Each click handler calls its
 * stored callback with the stored name and then hides the panel. When enabled without a tab
 * controller reference, the component disables itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

internal class InfoPanelUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField]
    private TabControllerUI _tabControllerUI;
    [SerializeField]
    private Text _titleGroupText;
    [SerializeField]
    private Text _titleNameText;
    [SerializeField]
    private Image _objectImage;
    [SerializeField]
    private Button _actionButton1;
    [SerializeField]
    private Button _actionButton2;

    /// <summary>
    /// This is the name given to button callbacks. For skills it is only the part before the first
    /// '#'.
    /// </summary>
    private string _objectName;
    private InfoPanelType _infoPanelType;
    /// <summary>
    /// The callbacks stay stored between calls. Each is replaced only when its button is requested.
    /// </summary>
    private Action<string> _actionForButton1;
    private Action<string> _actionForButton2;

    private void OnEnable()
    {
        if (_tabControllerUI == null)
        {
            Debug.Log("_tabControllerUI is not set.");
            this.enabled = false;
        }
    }

    public void InitInfoPanel(InfoPanelType infoPanelType,
        string objectName,
        bool needActionButton1 = false,
        Action<string> actionForButton1 = null,
        string actionButton1Title = "",
        SpriteTypeEnum spriteType1 = SpriteTypeEnum.OtherIcon,
        string imageName1 = "",
        bool needActionButton2 = false,
        Action<string> actionForButton2 = null,
        string actionButton2Title = "",
        SpriteTypeEnum spriteType2 = SpriteTypeEnum.OtherIcon,
        string imageName2 = "")
    {
        _infoPanelType = infoPanelType;
        if (_infoPanelType == InfoPanelType.Skill)
        {
            // Skill names carry a suffix after '#', so "A#B" is stored as "A".
            _objectName = objectName.Split('#')[0];
        }
        else
        {
            _objectName = objectName;
        }

        // Only the description tab is flagged for a lazy rebuild here. All three tabs receive the
        // full, unsplit name.
        ViewGlobalController.InfoDescriptionTabView.NeedUpdate = true;
        ((DescriptionTabUI)ViewGlobalController.InfoDescriptionTabView).ObjectName = objectName;
        ((ParametersTabUI)ViewGlobalController.InfoParametersTabView).ObjectName = objectName;
        ((NeedSkillsTabUI)ViewGlobalController.InfoNeedSkillsTabView).ObjectName = objectName;

        // Buttons that are not requested are hidden, so titles or images left from an earlier call
        // are not visible.
        _actionButton1.gameObject.SetActive(needActionButton1);
        if (needActionButton1)
        {
            _actionForButton1 = actionForButton1;
            var textButton = _actionButton1.GetComponentInChildren<Text>();
            if (textButton != null)
            {
                textButton.text = actionButton1Title;
            }
            // GetComponentInChildren searches the button's own GameObject first, so an Image on
            // the button itself is found before any child Image.
            var imageButton = _actionButton1.GetComponentInChildren<Image>();
            if (imageButton != null)
            {
                SpriteHelper.LoadPicture(spriteType1, imageName1, imageButton);
            }
        }

        _actionButton2.gameObject.SetActive(needActionButton2);
        if (needActionButton2)
        {
            _actionForButton2 = actionForButton2;
            var textButton = _actionButton2.GetComponentInChildren<Text>();
            if (textButton != null)
            {
                textButton.text = actionButton2Title;
            }
            var imageButton = _actionButton2.GetComponentInChildren<Image>();
            if (imageButton != null)
            {
                SpriteHelper.LoadPicture(spriteType2, imageName2, imageButton);
            }
        }

        switch (_infoPanelType)
        {
            case InfoPanelType.Item:
            case InfoPanelType.Ship:
            case InfoPanelType.Skill:
                // The lookup uses the full name. If nothing is found, the error is logged and the
                // title and icon keep whatever they showed before.
                var item = SqlAdapter.StaticValues.GetItemFromStaticData(objectName);
                if (item == null)
                {
                    Debug.LogError("Предмет не найден " + objectName + ".");
                    return;
                }

                _titleGroupText.text = TextHelper.GetNameOfItemGroupForMarket(item.Group, true) + ": Информация";
                // The '#' suffix is stripped for skill panels, and also for items whose
                // lower-cased name contains "#skills#" and that carry skill data.
                if (_infoPanelType == InfoPanelType.Skill ||
                    (item.Name.ToLower().Contains("#skills#") && item.ItemSkill != null))
                {
                    _titleNameText.text = item.Name.Split('#')[0];
                }
                else
                {
                    _titleNameText.text = item.Name;
                }
                // A quality above zero appends a level to the title, for example quality 3 adds
                // the level text followed by 3.
                if (item.Quality > 0)
                {
                    _titleNameText.text += ". Уровень " + item.Quality;
                }

                SpriteHelper.SetItemIconForItem(item.Group, item.Name, _objectImage);
                break;
            // Other panel types leave the title and icon untouched.
            default:
                break;
        }
    }

    public void ActionForButton1Click()
    {
        // Without a stored callback the click does nothing and the panel stays open.
        if (_actionForButton1 != null)
        {
            _actionForButton1(_objectName);

            Close();
        }
    }

    public void ActionForButton2Click()
    {
        if (_actionForButton2 != null)
        {
            _actionForButton2(_objectName);

            Close();
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
