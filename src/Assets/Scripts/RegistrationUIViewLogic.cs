/*
 * Handles the registration screen. It checks the login and both password fields, reporting the
 * first problem as an alert in MainController.AlertList, and only then calls
 * MainController.Registration. When RegIsOk becomes true and no alert is showing, Update saves the
 * entered login and password into UserSettings, refreshes the login view's fields and returns to
 * the login screen.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

internal class RegistrationUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private InputField LoginInputField;

    [SerializeField]
    private InputField PassInputField;

    [SerializeField]
    private InputField Pass2InputField;

    private void OnEnable()
    {
        if (!LoginInputField)
        {
            Debug.Log("LoginInputField is not set.");
            this.enabled = false;
        }

        if (!PassInputField)
        {
            Debug.Log("PassInputField is not set.");
            this.enabled = false;
        }

        if (!Pass2InputField)
        {
            Debug.Log("Pass2InputField is not set.");
            this.enabled = false;
        }
    }

    /// <summary>
    /// When true, Update completes the flow and clears it again.
    /// </summary>
    public static bool RegIsOk = false;

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // A refresh request discards any earlier success, so a stale flag cannot close the
            // screen.
            RegIsOk = false;
        }

        // Waits until no alert is being shown, so the user sees any message before the screen
        // switches.
        if (RegIsOk && !MainController.AlertViewState)
        {
            RegIsOk = false;
            MainController.UserSettings.Login = LoginInputField.text;
            MainController.UserSettings.Key = PassInputField.text;
            ((LoginUIViewLogic)ViewGlobalController.LoginView).SetTextFields();
            BackToMainMenu();
        }
    }
    
    /// <summary>
    /// Checks run in order, and only the first failure adds an alert. For example, with passwords
    /// "12345" and "12346" the user is told they differ, not that they are too short. A login such
    /// as "a@b" passes the login check.
    /// </summary>
    private bool Validation()
    {
        if (string.IsNullOrEmpty(this.LoginInputField.text)
           || string.IsNullOrEmpty(this.PassInputField.text)
           || string.IsNullOrEmpty(this.Pass2InputField.text))
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = "Ошибка регистрации.",
                Text = "Все поля должны быть заполнены."
            });

            return false;
        }

        if (this.LoginInputField.text.Length < 3
            || !this.LoginInputField.text.Contains("@"))
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = "Ошибка регистрации.",
                Text = "В качестве логина нужно использовать почту."
            });

            return false;
        }

        if (this.PassInputField.text != this.Pass2InputField.text)
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = "Ошибка регистрации.",
                Text = "Введенные пароли должны совпадать."
            });

            return false;
        }

        if (this.PassInputField.text.Length < 6)
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = "Ошибка регистрации.",
                Text = "Минимальная длина пароля 6 символов."
            });

            return false;
        }

        return true;
    }

    public void BackToMainMenu()
    {
        MainController.GameState = GameStateEnum.Login;
        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.LoginView);
    }
    
    public void Registration()
    {
        if (Validation())
        {
            // Sent only after validation passes.
            MainController.Registration(LoginInputField.text, PassInputField.text);
        }
    }
}
