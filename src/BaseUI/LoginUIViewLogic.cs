using System;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class LoginUIViewLogic : BaseUIViewLogic
{
    [SerializeField] private InputField _loginInputField;
    [SerializeField] private InputField _passInputField;
    [SerializeField] private Button _connectButton;
    [SerializeField] private Text _versionText;
    [SerializeField] private Text _onlineCountText;
    [SerializeField] private GameObject _loadingPanel;

    internal static bool NewStateIsSelectCharacter;
    internal static bool NewStateIsLoginFailed;
    private bool _firstUpdate = true;
    private float _onlineCheckNextTime;
    private float _onlineCheckPauseTime = 10.0f;

    private void OnEnable()
    {
        if (!_loginInputField)
        {
            Debug.Log("_loginInputField is not set.");
            enabled = false;
        }

        if (!_passInputField)
        {
            Debug.Log("_passInputField is not set.");
            enabled = false;
        }

        if (!_connectButton)
        {
            Debug.Log("_connectButton is not set.");
            enabled = false;
        }

        if (!_versionText)
        {
            Debug.Log("_versionText is not set.");
            enabled = false;
        }

        if (!_loadingPanel)
        {
            Debug.Log("_loadingPanel is not set.");
            enabled = false;
        }

        if (!_onlineCountText)
        {
            Debug.Log("_onlineCountText is not set.");
            enabled = false;
        }
    }

    private void Start()
    {
        bool fullscreen = true;
        #if UNITY_EDITOR
            fullscreen = false;
        #endif
        Screen.SetResolution(800, 480, fullscreen);
        _versionText.text = DataSource.GetCurrentClientVersion;
        if (!String.IsNullOrEmpty(MainController.UserSettings.Login))
            SetTextFields();
    }

    private void Update()
    {
        if (_firstUpdate)
        {
            _firstUpdate = false;
            MainDataModel.MessageList.Add(new ChatMessage {Character = string.Empty, ChatId = "SystemNotification", MessageIsReaded = false, Text = "Это преальфа. Готова часть дизайна и функционала."});
        }
        if (NewStateIsSelectCharacter)
        {
            NewStateIsSelectCharacter = false;
            MainController.GameState = GameStateEnum.SelectCharacterMenu;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SelectCharacterView);
            _loadingPanel.SetActive(true);
        }
        else if (NewStateIsLoginFailed)
        {
            NewStateIsLoginFailed = false;
            MainController.AlertList.Add(new AlertData {Title = "Ошибка входа.", Text = "Проверьте корректность пары логин-пароль."});
            _connectButton.gameObject.SetActive(true);
            _loadingPanel.SetActive(false);
        }
        else if (NeedUpdate)
        {
            NeedUpdate = false;

            _connectButton.gameObject.SetActive(true);
        }
        else if (MainDataModel.NewOnlineCount != -1 && MainDataModel.NewOnlineCount.ToString() != _onlineCountText.text)
        {
            _onlineCountText.text = "Игроков онлайн: " + MainDataModel.NewOnlineCount;
        }

        if (Time.time > _onlineCheckNextTime && MainDataModel.NewOnlineCount == -1)
        {
            _onlineCheckNextTime = Time.time + _onlineCheckPauseTime;
            MainController.LoginClient.send(CommandEnum.Version, DataSource.ServerVersion);
        }

    }

    public void Quit()
    {
        MainObjectScript.Exit();
    }

    public void Connect()
    {
        if (!MainController.LoginClient.Connected)
        {
            MainController.AlertList.Add(new AlertData { Title = "Ошибка подключения.", Text = "Возможно, сервер сейчас не доступен."});
            _loadingPanel.SetActive(false);
            return;

        }
        _connectButton.gameObject.SetActive(false);
        
        if (!MainObjectScript.OfflineTest)
        {
            try
            {
                MainController.LogIn(_loginInputField.text, _passInputField.text);
                
                MainController.UserSettings.Login = _loginInputField.text;
                MainController.UserSettings.Key = _passInputField.text;
                new FileService().SaveUserSettingsData(MainController.UserSettings);
            }
            catch (Exception ex)
            {
                MainController.AlertList.Add(new AlertData { Title = "Ошибка!", Text = "Неизвестная ошибка подключения." });
                Debug.LogError(ex);
                _connectButton.gameObject.SetActive(true);
            }
        }
        else
        {
            NewStateIsSelectCharacter = true;
        }
    }

    public void Registration()
    {
        MainController.GameState = GameStateEnum.Registration;
        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.RegistrationView);
    }

    public void OpenSettings()
    {
        MainController.GameState = GameStateEnum.SettingsFromLogin;
        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SettingsView);
    }

    public void SetTextFields()
    {
        _loginInputField.text = MainController.UserSettings.Login;
        _passInputField.text = MainController.UserSettings.Key;
        if (!String.IsNullOrEmpty(MainController.UserSettings.Login) && !String.IsNullOrEmpty(MainController.UserSettings.Key))
        {
            _loadingPanel.SetActive(true);
            Connect();
        }
        else
        {
            _loadingPanel.SetActive(false);
        }
    }
    public void ForgotPasswordOpen()
    {
        MainController.AlertList.Add(new AlertData
        {
            Title = "Восстановление пароля"
            ,Text = "Укажите почту вашего аккаунта для получения ссылки для восстановления пароля. Эта функция не работает автоматически на данный момент... Проще написать запрос на канале, по которому вы получили приглашение на тестирование."
            ,AlertType = AlertType.AlertTextYesCancel
            ,FirstButton = "Отправить запрос"
            ,SecondButton = "Отмена"
            ,ActionWithTextForFirstButton = ForgotPasswordSend,
            ContentType = InputField.ContentType.EmailAddress
            ,Placeholder = "Введите вашу почту..."
            ,CurrentText = MainController.UserSettings.Login
        });
    }

    private void ForgotPasswordSend(string email)
    {
        MainController.LoginClient.send(CommandEnum.ForgotPassword, email);
    }
}
