/*
 * Drives character creation as a short story of numbered steps, followed by a summary panel where
 * the request is sent. SetDefaultInit resets name, avatar and class and starts the story at step
 * 1. NextStoryStep advances the step and needs a valid name only to leave step 1. Past step 5 the
 * panel state switches to ResultPanel, where CreateCharacter sends name, avatar and class to the
 * login server. The outcome comes back through the static flags IsFailedCharacterCreate and
 * LoginUIViewLogic.NewStateIsSelectCharacter, which Update polls and clears every frame.
 */
using System;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class CreateCharacterUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private GameObject _resultCreatingPanel;
    [SerializeField]
    private GameObject _startStoryPanel;
    [SerializeField]
    private InputField _nameInputField;
    [SerializeField]
    private Image _portraitImage;
    [SerializeField]
    private Image _classIcon;
    [SerializeField]
    private Text _classInfo;
    [SerializeField]
    private Text _backButtonText;
    [SerializeField]
    private Text _storyStepText;
    [SerializeField]
    private InputField _nameInputFieldStory;
    [SerializeField]
    private Image _portraitImageStory;
    [SerializeField]
    private Text _classInfoStory;
    [SerializeField]
    private GameObject _stepWithNameInput;
    [SerializeField]
    private GameObject _stepWithAvatarSelect;
    [SerializeField]
    private GameObject _stepWithSelectClass;

    /// <summary>
    /// StartStory shows the step-by-step panel and ResultPanel shows the summary used by
    /// CreateCharacter. Only SetStoryStep moves from the first state to the second; SetDefaultInit
    /// moves back.
    /// </summary>
    private enum CreateCharacterState { StartStory, ResultPanel }

    private CreateCharacterState _panelState;
    /// <summary>
    /// Current story step, starting at 1. Steps 1 to 5 show text; any higher value means the story
    /// is finished.
    /// </summary>
    private int _storyStep;
    
    /// <summary>
    /// Class index, kept in the range 0 to 6 by NextClass. Index 0 has no case of its own in
    /// GetClassImageNameByClassIndex, so it gets the default icon.
    /// </summary>
    private int _startClass;
    /// <summary>
    /// Avatar id, kept in the range 1 to 22 by NextAvatar.
    /// </summary>
    private int _portraitNumber = 1;
    private bool _isFirstCharacter;
    /// <summary>
    /// Static so that code outside this view can raise it. Update then shows one alert and clears
    /// the flag.
    /// </summary>
    internal static bool IsFailedCharacterCreate = false;

    /// <summary>
    /// Every missing reference is logged, because each check runs on its own. Only these four
    /// references are checked; the other serialized fields are used without a check.
    /// </summary>
    private void OnEnable()
    {
        if (_nameInputField == null)
        {
            Debug.Log("_nameInputField is not set.");
            enabled = false;
        }

        if (_portraitImage == null)
        {
            Debug.Log("_portraitImage is not set.");
            enabled = false;
        }

        if (_classIcon == null)
        {
            Debug.Log("_classIcon is not set.");
            enabled = false;
        }

        if (_classInfo == null)
        {
            Debug.Log("_classInfo is not set.");
            enabled = false;
        }
    }

    internal void SetDefaultInit(bool isFirstCharacter)
    {
        _startClass = 0;
        _portraitNumber = 1;
        _nameInputField.text = String.Empty;
        // A first character has nothing to go back to, so the button gets the exit label instead
        // of the cancel label. Back makes the same split.
        _backButtonText.text = isFirstCharacter ? "Выход" : "Отмена";

        _nameInputFieldStory.text = String.Empty;
        _storyStep = 1;

        _isFirstCharacter = isFirstCharacter;
        _panelState = CreateCharacterState.StartStory;
        
        Debug.LogWarning("Antimatter включить мелодию");

        SetVisiblePanels();
        UpdateAvatarImage();
        UpdateClassInfo();

        // The state was just set to StartStory, so this always shows step 1 with the name input.
        if (_panelState == CreateCharacterState.StartStory)
        {
            SetStoryStep();
        }
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;

            SetVisiblePanels();
            UpdateAvatarImage();
            UpdateClassInfo();
        }

        if (IsFailedCharacterCreate)
        {
            IsFailedCharacterCreate = false;
            MainController.AlertList.Add(new AlertData() { Title = "Ошибка создания персонажа.", Text = "Скорее всего имя персонажа занято." });
        }
        
        // Once this flag is set, the view switches the game state and opens character selection in
        // place of itself.
        if (LoginUIViewLogic.NewStateIsSelectCharacter)
        {
            LoginUIViewLogic.NewStateIsSelectCharacter = false;
            MainController.GameState = GameStateEnum.SelectCharacterMenu;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SelectCharacterView);
        }
    }

    public void CreateCharacter()
    {
        if (Validation())
        {
            MainController.LoginClient.send(CommandEnum.CharСreation, new SqlAdapter.CreateCharacter() { CharacterName = _nameInputField.text, AvatarId = _portraitNumber, StartClass = _startClass });
        }
    }

    public void NextStoryStep()
    {
        if (_storyStep == 1)
        {
            // Only step 1 holds the name, so only leaving step 1 is gated. Validation also copies
            // the story name into _nameInputField.
            if (Validation())
            {
                _storyStep += 1;
                SetStoryStep();
            }
        }
        else
        {
            _storyStep += 1;
            SetStoryStep();
        }
    }

    public void Back()
    {
        if (_isFirstCharacter)
        {
            Quit();
        }
        else
        {
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SelectCharacterView);
        }
    }

    public void GetRandomName()
    {
        _nameInputField.text = TextHelper.GetNewName();
        _nameInputFieldStory.text = _nameInputField.text;
    }

    public void NextAvatar(bool isNextAvatar)
    {
        // Wraps around: 22 with next becomes 23 and is reset to 1; 1 with previous becomes 0 and
        // is reset to 22.
        _portraitNumber += isNextAvatar ? 1 : -1;

        if (_portraitNumber < 1)
        {
            _portraitNumber = 22;
        }
        else if (_portraitNumber > 22)
        {
            _portraitNumber = 1;
        }

        UpdateAvatarImage();
    }

    public void NextClass(bool isNextClass)
    {
        // Wraps the same way over 0 to 6: 6 with next becomes 0, and 0 with previous becomes 6.
        _startClass += isNextClass ? 1 : -1;

        if (_startClass < 0)
        {
            _startClass = 6;
        }
        else if (_startClass > 6)
        {
            _startClass = 0;
        }

        UpdateClassInfo();
    }

    private void SetVisiblePanels()
    {
        _resultCreatingPanel.SetActive(_panelState == CreateCharacterState.ResultPanel);
        _startStoryPanel.SetActive(_panelState == CreateCharacterState.StartStory);
    }

    private void UpdateAvatarImage()
    {
        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, _portraitNumber, _portraitImage);
        // The story and result panels each show the avatar, so both images are loaded.
        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, _portraitNumber, _portraitImageStory);
    }

    private void UpdateClassInfo()
    {
        SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, GetClassImageNameByClassIndex(_startClass), _classIcon);
        _classInfo.text = TextHelper.GetClassText(_startClass, true);
        _classInfoStory.text = TextHelper.GetClassText(_startClass, true);
    }

    private string GetClassImageNameByClassIndex(int classIndex)
    {
        switch (classIndex)
        {
            case 1:
                return "Armor";
            case 2:
                return "CargoRigSlot";
            case 3:
                return "LaserWeapon";
            case 4:
                return "CargoSlot";
            case 5:
                return "MinerLaser";
            case 6:
                return "WreckAnalyzer";
            default:
                return "SkillBook";
        }
    }

    private bool Validation()
    {
        if (_panelState == CreateCharacterState.StartStory)
        {
            // In story mode the name is typed into the story field. Copying it keeps
            // _nameInputField, which CreateCharacter sends, in step with what the user typed.
            _nameInputField.text = _nameInputFieldStory.text;
        }
        if (String.IsNullOrEmpty(_nameInputField.text))
        {
            MainController.AlertList.Add(new AlertData() { Title = _panelState == CreateCharacterState.ResultPanel ? "Ошибка создания персонажа." : String.Empty, Text = "Введите имя персонажа." });
            return false;
        }
        else
        {
            // Names of 1 or 2 characters fail and names of 3 or more pass. The alert gets a title
            // only on the result panel.
            if (_nameInputField.text.Length < 3)
            {
                MainController.AlertList.Add(new AlertData() { Title = _panelState == CreateCharacterState.ResultPanel ? "Ошибка создания персонажа." : String.Empty, Text = "Имя персонажа должно быть длиннее 3ех символов." });
                return false;
            }
        }

        return true;
    }

    private void SetStoryStep()
    {
        _storyStepText.text = TextHelper.GetStartStoryText(_storyStep);

        // The step panels show only on steps 1, 2 and 4; steps 3 and 5 are text only.
        _stepWithNameInput.SetActive(_storyStep == 1);
        _stepWithSelectClass.SetActive(_storyStep == 2);
        _stepWithAvatarSelect.SetActive(_storyStep == 4);
        switch (_storyStep)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                _storyStepText.text = TextHelper.GetStartStoryText(_storyStep);
                break;
            default:
                _storyStepText.text = String.Empty;
                // Step 6 and beyond end the story: the text is cleared and the result panel
                // replaces the story panel.
                _panelState = CreateCharacterState.ResultPanel;
                SetVisiblePanels();
                break;
        }        
    }

    private void Quit()
    {
        MainObjectScript.Exit();
    }
}
