/*
 * Runs a menu panel of quick-access items. At start it pairs each entry of _fastUIItemList with
 * the type at the same index in _fastUITypeList, sets that item's icon and title, and wires its
 * button to open the UI named by that type. It also keeps the items for maps, chat, contacts,
 * storage, market, hangar and news. On a frame when NeedUpdate is set, it refreshes the counters
 * on the map, contacts and chat items and shows the storage, market, hangar and news items only
 * while the current character is in a station.
 */
using System.Linq;
using SqlAdapter;
using System.Collections.Generic;
using UnityEngine;

internal class MenuPanelUIViewLogic : BaseUIViewLogic
{
    [SerializeField] private List<FastUIItem> _fastUIItemList;
    [SerializeField] private List<FastUIType> _fastUITypeList;

    private FastUIItem _mapFastUI;
    private FastUIItem _chatFastUI;
    private FastUIItem _contactsFastUI;
    private FastUIItem _storageFastUI;
    private FastUIItem _marketFastUI;
    private FastUIItem _hangarFastUI;
    private FastUIItem _newsFastUI;


    private void OnEnable()
    {
        // Start reads both lists by the same index, so they must be set and equal in length.
        // Disabling the component keeps Start and Update from running while the lists don't match.
        if (_fastUIItemList == null || _fastUITypeList == null || _fastUIItemList.Count != _fastUITypeList.Count)
        {
            Debug.Log("_fastUIItemList or (and) _fastUITypeList is not set. " + (_fastUIItemList == null ? "null" : _fastUIItemList.Count.ToString()) + ":" + (_fastUITypeList == null ? "null" : _fastUITypeList.Count.ToString()));
            enabled = false;
        }
    }

    private void Start()
    {
        for (var i = 0; i < _fastUIItemList.Count; i++)
        {
            FastPanelUIViewLogic.SetFastUIIcon(_fastUITypeList[i], _fastUIItemList[i].Icon);
            _fastUIItemList[i].Title.text = TextHelper.GetTitleForFastUI(_fastUITypeList[i]);

            // Each listener needs its own copy of the index, because the for-loop variable is
            // shared across iterations. Capturing i directly would make every button read index
            // Count when clicked, which is out of range.
            var i1 = i;
            _fastUIItemList[i].Button.onClick.AddListener(() => { FastPanelUIViewLogic.OpenFastUIByName(_fastUITypeList[i1].ToString()); });

            // If a type appears twice in the list, the later item replaces the earlier one in its
            // field.
            if (_fastUITypeList[i] == FastUIType.Maps)
            {
                _mapFastUI = _fastUIItemList[i];
            }
            else if (_fastUITypeList[i] == FastUIType.Chat)
            {
                _chatFastUI = _fastUIItemList[i];
            }
            else if (_fastUITypeList[i] == FastUIType.Contacts)
            {
                _contactsFastUI = _fastUIItemList[i];
            }
            else if (_fastUITypeList[i] == FastUIType.Storage)
            {
                _storageFastUI = _fastUIItemList[i];
            }
            else if (_fastUITypeList[i] == FastUIType.Market)
            {
                _marketFastUI = _fastUIItemList[i];
            }
            else if (_fastUITypeList[i] == FastUIType.Hangar)
            {
                _hangarFastUI = _fastUIItemList[i];
            }
            else if (_fastUITypeList[i] == FastUIType.News)
            {
                _newsFastUI = _fastUIItemList[i];
            }
        }
    }

    private void Update()
    {
        Debug.Log("sdaf");


        if (NeedUpdate)
        {
            NeedUpdate = false;
            // A Unity object tests false when it is unassigned or destroyed, so a menu without one
            // of these items skips its counter refresh.
            if (_mapFastUI)
            {
                FastPanelUIViewLogic.SetCountParametersForFastUI(FastUIType.Maps, _mapFastUI);
            }
            if (_contactsFastUI)
            {
                FastPanelUIViewLogic.SetCountParametersForFastUI(FastUIType.Contacts, _contactsFastUI);
            }
            if (_chatFastUI)
            {
                FastPanelUIViewLogic.SetCountParametersForFastUI(FastUIType.Chat, _chatFastUI);
            }
            
            _storageFastUI.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
            _marketFastUI.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
            _hangarFastUI.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
            _newsFastUI.gameObject.SetActive(MainDataModel.CurrentCharacter.InStation);
        }

    }


    public void CloseCurrentAndOpenNewUI(int UINumber)
    {

        // Only 0 switches views. It returns to the space view or the station dock view according
        // to the game state, then resets the fast panel and clears any map state. Any other value
        // only logs a message.
        if (UINumber == 0)
        {
            if (MainController.GameState == GameStateEnum.GameOnSpace)
            {
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.InSpaceView);

            }
            else if (MainController.GameState == GameStateEnum.GameOnStation)
            {
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.StationOnlyDockView);
            }
            FastPanelUIViewLogic.SetNotActiveStatusForFastUI();

            if (MainController.MapState != MapStateEnum.Empty)
            {
                MainController.MapState = MapStateEnum.Empty;
            }

            ViewGlobalController.FastPanelView.SetActive(true);

        }
        else
        {
            Debug.Log("Остальные пункты меню не реализованы.");
        }

        // This runs for every UINumber, so the fast panel is flagged for an update even when no
        // view changed.
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }
}
