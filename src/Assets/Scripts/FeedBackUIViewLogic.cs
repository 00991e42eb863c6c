/*
 * Feedback form. The send button is shown only while the input holds text, and SendFeedBack sends
 * 1 to 255 characters to the app server, then clears the field.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class FeedBackUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private InputField _feedBackInputField;

    [SerializeField]
    private Button _sendFeedBackButton;

    /// <summary>
    /// Disables the component when either reference is missing.
    /// </summary>
    private void OnEnable()
    {
        if (!this._feedBackInputField)
        {
            Debug.Log("_feedBackInputField is not set.");
            base.enabled = false;
        }
        if (!this._sendFeedBackButton)
        {
            Debug.Log("_sendFeedBackButton is not set.");
            base.enabled = false;
        }
    }

    /// <summary>
    /// The text is copied before the field is cleared. Empty text or text over 255 characters is
    /// ignored and left in place.
    /// </summary>
    public void SendFeedBack()
    {
        if (!string.IsNullOrEmpty(this._feedBackInputField.text) && this._feedBackInputField.text.Length <= 255)
        {
            string feedBack = this._feedBackInputField.text;
            this._feedBackInputField.text = string.Empty;
            MainController.AppServerClient.send(CommandEnum.FeedBack, feedBack);
        }
    }

    /// <summary>
    /// The button's visibility changes only when it differs from the text's state.
    /// </summary>
    public void ChangeTextCommand()
    {
        if (this._sendFeedBackButton.gameObject.activeSelf && string.IsNullOrEmpty(this._feedBackInputField.text))
        {
            this._sendFeedBackButton.gameObject.SetActive(false);
        }
        else if (!this._sendFeedBackButton.gameObject.activeSelf && !string.IsNullOrEmpty(this._feedBackInputField.text))
        {
            this._sendFeedBackButton.gameObject.SetActive(true);
        }
    }
}
