/*
 * Shows a notification for a 10-second window with a timer image that fills as time passes. When
 * the window ends, or CloseForm is called, the window restarts; if notifications remain,
 * MainObjectScript refreshes the panel, otherwise the text is cleared and the form hides.
 */
using UnityEngine;
using UnityEngine.UI;

internal class NotificationForm : BaseUIViewLogic
{
    /// <SerializeField>
    [SerializeField]
    internal Text NotificationText;
    [SerializeField]
    internal Text NotificationCountText;

    [SerializeField]
    private Image _timer;
    /// </SerializeField>

    /// <Private Properties>
    private float _nextTimeForNewMessage = 0.0f;
    private const float _deltaForNewMessage = 10;
    private float _timerSpeed = 0.1f;

    void OnEnable()
    {
        if (NotificationText == null)
        {
            Debug.Log("NotificationText is not set.");
            enabled = false;
        }
        if (NotificationCountText == null)
        {
            Debug.Log("NotificationCountText is not set.");
            enabled = false;
        }
        if (_timer == null)
        {
            Debug.Log("_timer is not set.");
            enabled = false;
        }
        NotificationCountText.text = string.Empty;
    }

    void Update()
    {
        // At 0.1 per second the fill goes from 0 to about 1 over the 10-second window.
        _timer.fillAmount += Time.deltaTime*_timerSpeed;
        if (Time.time >= _nextTimeForNewMessage)
        {
            CloseForm();
        }
    }

    internal void InitNewNotification()
    {
        _nextTimeForNewMessage = Time.time + _deltaForNewMessage;
        _timer.fillAmount = 0;
    }

    public void CloseForm()
    {
        // The window restarts first so a remaining notification gets a full 10 seconds.
        InitNewNotification();
        if (MainObjectScript.GetNewNotificationCount() > 0)
        {
            MainObjectScript.UpdateNotificationPanel();
        }
        else
        {
            NotificationText.text = string.Empty;
            gameObject.SetActive(false);
        }
    }
}
