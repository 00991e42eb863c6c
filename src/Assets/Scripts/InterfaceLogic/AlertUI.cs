/*
 * Shows a modal alert in one of three layouts (OK only, Yes/No, or text input with Yes/Cancel)
 * from an AlertData description, and runs the matching callback when a button is pressed.
 * InitAlert stores the data, raises the NeedUpdate flag and calls Update at once, so the layout is
 * built during that call. Each button handler clears the text, hides the alert, sets
 * MainController.AlertViewState to false and then runs its callback. The static ResultValue
 * records the answers: Yes and No append to it, and CloseAlert empties it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal class AlertUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField]
    private Text _alertText;

    [SerializeField]
    private Text _titleText;

    [SerializeField]
    private Button _okButton;

    [SerializeField]
    private Button _yesButton;

    [SerializeField]
    private Button _noButton;

    /// <summary>
    /// Used only by the AlertTextYesCancel layout. Its text is what the text callbacks receive.
    /// </summary>
    [SerializeField]
    internal InputField _textInputField;

    private AlertData _alertData;
    /// <summary>
    /// Cached in OnEnable from each button's child Text, so Update can relabel the buttons.
    /// </summary>
    private Text _okButtonTitle;
    private Text _yesButtonTitle;
    private Text _noButtonTitle;
    /// <summary>
    /// Lets the first Update run OnEnable again, which repeats the checks and re-caches the button
    /// titles.
    /// </summary>
    private bool _firstInit = true;
    /// <summary>
    /// Accumulates answers: starting empty, Yes then No gives ":Yes:No". It is emptied only by
    /// CloseAlert.
    /// </summary>
    internal static string ResultValue = string.Empty;

    /// <summary>
    /// Logs each missing reference and disables the component, continuing through all of them.
    /// Button title Texts are cached only for buttons that are set.
    /// </summary>
    private void OnEnable()
    {
        if (_alertText == null)
        {
            Debug.Log("_notificationText is not set.");
            enabled = false;
        }
        if (_okButton == null)
        {
            Debug.Log("_okButton is not set.");
            enabled = false;
        }
        else
        {
            _okButtonTitle = _okButton.GetComponentInChildren<Text>();
        }
        if (_yesButton == null)
        {
            Debug.Log("_yesButton is not set.");
            enabled = false;
        }
        else
        {
            _yesButtonTitle = _yesButton.GetComponentInChildren<Text>();
        }
        if (_noButton == null)
        {
            Debug.Log("_noButton is not set.");
            enabled = false;
        }
        else
        {
            _noButtonTitle = _noButton.GetComponentInChildren<Text>();
        }
        if (_textInputField == null)
        {
            Debug.Log("_textInputField is not set.");
            enabled = false;
        }
    }
    
    private void Update()
    {
        if (_firstInit)
        {
            _firstInit = false;
            OnEnable();
        }
        // Rebuilds the layout only when NeedUpdate is set, and clears the flag so this runs once
        // per InitAlert.
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // Hides every control first so the switch below only has to show the ones the alert
            // type needs. An AlertType not in the switch leaves every button hidden.
            _okButton.gameObject.SetActive(false);
            _yesButton.gameObject.SetActive(false);
            _noButton.gameObject.SetActive(false);
            _textInputField.gameObject.SetActive(false);

            _alertText.text = _alertData.Text;
            _titleText.text = _alertData.Title;
            _okButtonTitle.text = _alertData.FirstButton;
            // The OK and Yes buttons share FirstButton as their label, because only one of them is
            // shown in any layout.
            _yesButtonTitle.text = _alertData.FirstButton;
            _noButtonTitle.text = _alertData.SecondButton;

            switch (_alertData.AlertType)
            {
                case AlertType.AlertOk:
                    {
                        _okButton.gameObject.SetActive(true);
                        break;
                    }
                case AlertType.AlertYesNo:
                    {
                        _yesButton.gameObject.SetActive(true);
                        _noButton.gameObject.SetActive(true);
                        break;
                    }
                case AlertType.AlertTextYesCancel:
                    {
                        _yesButton.gameObject.SetActive(true);
                        _noButton.gameObject.SetActive(true);
                        // Applies the content type, the placeholder text and the prefilled
                        // CurrentText before the field is shown.
                        _textInputField.contentType = _alertData.ContentType;
                        _textInputField.placeholder.GetComponent<Text>().text = _alertData.Placeholder;
                        _textInputField.text = _alertData.CurrentText;                        
                        _textInputField.gameObject.SetActive(true);
                        break;
                    }
            }
        }
    }
    
    /// <summary>
    /// Needs non-null alertData: Update reads its fields at once, and the button handlers read it
    /// later.
    /// </summary>
    public void InitAlert(AlertData alertData)
    {
        _alertData = alertData;
        NeedUpdate = true;
        Update();
    }

    /// <summary>
    /// Answer for the OK button. It resets ResultValue to empty instead of appending, then runs
    /// FirstButtonAction if one is set.
    /// </summary>
    public void CloseAlert()
    {
        _alertText.text = string.Empty;
        gameObject.SetActive(false);
        MainController.AlertViewState = false;
        ResultValue = string.Empty;
        if (_alertData.FirstButtonAction != null)
        {
            _alertData.FirstButtonAction();
        }        
    }

    /// <summary>
    /// FirstButtonAction takes priority. The text callback runs only when no plain action is set
    /// and the alert is the text-input type, and it receives the field's current text.
    /// </summary>
    public void YesResultAlert()
    {
        _alertText.text = string.Empty;
        gameObject.SetActive(false);
        MainController.AlertViewState = false;
        ResultValue += ":Yes";
        if (_alertData.FirstButtonAction != null)
        {
            _alertData.FirstButtonAction();
        }
        else if(_alertData.AlertType == AlertType.AlertTextYesCancel && _alertData.ActionWithTextForFirstButton != null)
        {
            _alertData.ActionWithTextForFirstButton(_textInputField.text);
        }
    }

    /// <summary>
    /// Mirrors YesResultAlert for the second button: it appends ":No" and prefers
    /// SecondButtonAction over the text callback.
    /// </summary>
    public void NoResultAlert()
    {
        _alertText.text = string.Empty;
        gameObject.SetActive(false);
        MainController.AlertViewState = false;
        ResultValue += ":No";
        if (_alertData.SecondButtonAction != null)
        {
            _alertData.SecondButtonAction();
        }
        else if (_alertData.AlertType == AlertType.AlertTextYesCancel && _alertData.ActionWithTextForSecondButton != null)
        {
            _alertData.ActionWithTextForSecondButton(_textInputField.text);
        }
    }
}

/// <summary>
/// Description of one alert. The defaults give "OK"/"Cancel" labels, a Name-type input field, a
/// "..." placeholder and an empty prefilled text.
/// </summary>
public class AlertData
{
    public string Title;
    public string Text;
    public string FirstButton = "OK";
    public string SecondButton = "Cancel";
    public Action FirstButtonAction;
    public Action SecondButtonAction;
    public Action<string> ActionWithTextForFirstButton;
    public Action<string> ActionWithTextForSecondButton;
    public AlertType AlertType;
    public InputField.ContentType ContentType = InputField.ContentType.Name;
    public string Placeholder = "...";
    public string CurrentText = string.Empty;
}
