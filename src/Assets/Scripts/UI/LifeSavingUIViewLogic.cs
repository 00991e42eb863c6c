/*
 * Shows the rescue message after the ship is destroyed, switching text and the station button
 * according to the static LifeSavingTimerPlus, which Update reads every frame.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

class LifeSavingUIViewLogic : BaseUIViewLogic
{
    [SerializeField] private Text _infoText;
    [SerializeField] private Button _openStationButton;

    private string _info = "Ваш корабль был уничтожен. Галлактический спасательный корпус доставит вашу спасательную капсулу на станцию {0} через {1} сек.";

    internal static long TimeOfLifeSaving = -1;
    internal static int LifeSavingTimerPlus = -1;
    
    private void OnEnable()
    {
        if (_infoText == null)
        {
            Debug.Log("_infoText is not set.");
            enabled = false;
        }
        
        if (_openStationButton == null)
        {
            Debug.Log("_openStationButton is not set.");
            enabled = false;
        }
    }

    private void Update()
    {
        // -1 means searching, a positive value means seconds left, 0 means delivered and -2 clears
        // the view; any other negative value leaves it as it is.
        if (LifeSavingTimerPlus == -1)
        {
            _infoText.text = "Ваш корабль был уничтожен. Галлактический спасательный корпус ищет вашу спастельную капсулу...";
            _openStationButton.gameObject.SetActive(true);
        }
        else if (LifeSavingTimerPlus > 0)
        {
            _infoText.text = string.Format(_info, "Capital Orbit", LifeSavingTimerPlus);
            _openStationButton.gameObject.SetActive(true);
        }
        else if (LifeSavingTimerPlus == 0)
        {
            _infoText.text = "Ваш корабль был уничтожен. Спасательная капсула доставлена на станцию. Вы проходите осмотр медиков.";
        }
        else if (LifeSavingTimerPlus == -2)
        {
            _openStationButton.gameObject.SetActive(false);
            _infoText.text = string.Empty;
        }
    }

    /// <summary>
    /// Hides this view's controls, switches the game state to the on-station rescue state and tells
    /// the fast panel to open UiList.None.
    /// </summary>
    public void OpenStation()
    {
        _openStationButton.gameObject.SetActive(false);
        _infoText.text = string.Empty;
        MainController.GameState = GameStateEnum.LifeSavingOnStation;
        Debug.Log(">>открываем станцию");
        ViewGlobalController.FastPanelView.GetComponent<FastPanelUIViewLogic>().OpenUI((int)UiList.None);
    }
}
