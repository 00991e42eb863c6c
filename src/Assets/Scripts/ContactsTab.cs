/*
 * Lists contacts of one kind in a ListUI: station agents, ship passengers followed by empty
 * cabins, or pilots. It shows the selected entry's details and offers a chat button that starts a
 * dialog. InitTab checks references, wires the list's item and selection-style callbacks, caches
 * button parts, requests agents from the server and draws the list. UpdateTab rebuilds Contacts
 * from MainDataModel whenever NeedUpdate is set. A click calls SelectContactItem, which fills the
 * detail panel and binds the second button to StartDialog, which sends the matching dialog request
 * and switches to the dialog view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using SqlAdapter;

class ContactsTab : TabUI
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;
    [SerializeField]
    private Text _currentItemText;
    [SerializeField]
    private Image _currentContactImage;
    [SerializeField]
    private Button _button1;
    [SerializeField]
    private Button _button2;
    private Text _button1Title;
    private Text _button2Title;
    private Image _button1Image;
    private Image _button2Image;
    [SerializeField]
    private ContactType _contactType = ContactType.Agents;
    /// <summary>
    /// Positions in this list are the item indices that ListUI passes back to SetContactItemData
    /// and that click handlers capture, so it must match what was last given to Refresh.
    /// </summary>
    private List<Contact> _contacts = new List<Contact>();
    internal List<Contact> Contacts
    {
        get { return _contacts; }
        set { _contacts = value; }
    }

    public override FastUIType TabType
    {

        get
        {
            // Pilots and any kind not listed both map to the Contacts tab type.
            switch (_contactType)
            {
                case ContactType.Agents:
                    return FastUIType.Agents;
                case ContactType.Passengers:
                    return FastUIType.Cabins;
                case ContactType.Pilots:
                    return FastUIType.Contacts;
                default:
                    return FastUIType.Contacts;
            }
        }

    }

    public override bool IsDisabled
    {
        get
        {
            // The agents tab is disabled while the game is in space, and the passengers tab when
            // the ship's equipment gives zero cabins in total.
            switch (_contactType)
            {
                case ContactType.Agents:
                    return MainController.GameState == GameStateEnum.GameOnSpace;
                case ContactType.Passengers:
                    return StaticValues.GetTotalCountOfCabin(MainDataModel.PlayerShip.UserShipEquipment) == 0;
                case ContactType.Pilots:
                    return false;
                default:
                    return false;
            }
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // Runs the reference checks before Init dereferences _scrollView and _listItemPrefab.
        this.OnEnable();
        _scrollView.Init(SetContactItemData, true, _listItemPrefab.gameObject, SetSelectedStyleAction);
        
        base.InitTab(tabTitleButton);

        // SelectContactItem writes to _button2Title and _button2Image, so selection only works
        // after these are cached here.
        _button1Title = _button1.GetComponentInChildren<Text>();
        _button2Title = _button2.GetComponentInChildren<Text>();

        _button1Image = _button1.GetComponent<Image>();
        _button2Image = _button2.GetComponent<Image>();

        // Only the agents kind sends a request; the other kinds draw from data already held in
        // MainDataModel.
        SendUpdateContactsCommand(_contactType);

        NeedUpdate = true;
        UpdateTab();
    }

    /// <summary>
    /// Shared with AgentsAndMissionsTab. It does nothing for any kind other than Agents, and the
    /// request carries an empty string as its payload.
    /// </summary>
    internal static void SendUpdateContactsCommand(ContactType contactType)
    {
        if (contactType == ContactType.Agents)
        {
            MainController.AppServerClient.send(CommandEnum.GetAgentsByStation, string.Empty);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polls the flag each frame, so setting NeedUpdate from anywhere rebuilds the list on the
        // next frame.
        if (NeedUpdate)
        {
            UpdateTab();
            NeedUpdate = false;
        }
    }

    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // A fresh list keeps old entries from carrying over; for pilots it is replaced by
            // MainDataModel.Contacts itself rather than a copy.
            Contacts = new List<Contact>();
            switch (_contactType)
            { 
                case ContactType.Agents:
                    foreach (Agent agent in MainDataModel.AgentsOnStation)
                    {
                        // The agent level goes into HangarNumber, which SelectContactItem's
                        // default branch shows as the agent's level.
                        Contacts.Add(new Contact() { AvatarId = agent.AvatarId, ContactType = ContactType.Agents, CharacterName = agent.Name, CorporationName = agent.Corporation.Name, HangarNumber = agent.AgentLevel });
                    }
                    _currentItemText.text = "Выберите агента для разговора.";
                    break;
                case ContactType.Passengers:
                    foreach (Passenger passenger in MainDataModel.PassengersOnCabin)
                    {
                        // A missing corporation is only logged; the passenger is still added with
                        // an empty corporation name.
                        if(passenger.Corporation == null)
                        {
                            Debug.LogError("ошибка ниже passenger.Corporation == null");
                        }
                        Contacts.Add(new Contact() { AvatarId = passenger.AvatarId, ContactType = ContactType.Passengers, CharacterName = passenger.PassengerName, CorporationName = passenger.Corporation != null ? passenger.Corporation.Name : string.Empty, HangarNumber = 1 });
                    }

                    // Empty cabins follow the passengers. For example, 3 passengers and 2 free
                    // cabins give indices 0 to 2 for passengers and 3 to 4 for empty cabins. The
                    // free count is re-evaluated on each pass of the loop.
                    for (int i = 0; i < StaticValues.GetCountOfFreeCabin(MainDataModel.PlayerShip.UserShipEquipment, MainDataModel.PassengersOnCabin.Count); i++)
                    {
                        // AvatarId -1 and the EmptyCabin kind make item rendering use the cabin
                        // icon instead of a portrait, and make selection hide the chat button.
                        Contacts.Add(new Contact() { AvatarId = -1, ContactType = ContactType.EmptyCabin, CharacterName = string.Empty, CorporationName = string.Empty, HangarNumber = 1});
                    }
                    _currentItemText.text = "Выберите каюту с пассажиром для разговора.";
                    break;
                case ContactType.Pilots:
                default:
                    Contacts = MainDataModel.Contacts;
                    _currentItemText.text = "Выберите пилота для разговора.";
                    break;
            }



            _scrollView.Refresh<Contact>(Contacts);

            // No selection survives a rebuild, so the portrait and both buttons are hidden until
            // the user picks an entry again.
            _currentContactImage.gameObject.SetActive(false);
            _button1.gameObject.SetActive(false);
            _button2.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Both checks always run, so every missing reference is logged even after the first one
        // disables the component.
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            this.enabled = false;
        }

        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }

    }

    /// <summary>
    /// Called by ListUI for each item with its index into Contacts. If the ContactUI, Button or
    /// label is missing, it logs and returns, leaving that item without a click handler or content.
    /// </summary>
    private void SetContactItemData(int index, GameObject listUIItem)
    {
        ContactUI recordItem = listUIItem.GetComponentInChildren<ContactUI>();
        if (recordItem == null)
        {
            Debug.LogError("recordItem not found");
            return;
        }

        Button recordItemButton = listUIItem.GetComponentInChildren<Button>();
        if (recordItemButton == null)
        {
            Debug.LogError("recordItemButton not found");
            return;
        }

        Contact contact = Contacts[index];

        Text recordLabel = recordItemButton.GetComponentInChildren<Text>();
        if (recordLabel == null)
        {
            Debug.LogError("recordLabel not found");
            return;
        }

        // The level slot is hidden on every contact item regardless of kind.
        recordItem.SlotLevel.gameObject.SetActive(false);

        // The lambda captures this item's index, so a click shows that contact's details and marks
        // it as selected in the list.
        recordItemButton.onClick.AddListener(() =>
        {
            SelectContactItem(index);
            _scrollView.SetSelected(index);
        }
        );

        if (contact.ContactType == ContactType.EmptyCabin)
        {
            recordLabel.text = "Пустая каюта";
            SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, FastUIType.Cabins.ToString(), recordItem.SlotButtonImage);
        }
        else
        {
            recordLabel.text = contact.CharacterName + "\n" + contact.CorporationName;

            
            SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, contact.AvatarId, recordItem.SlotButtonImage);
        }
    }

    /// <summary>
    /// Called by ListUI with the selection state and only toggles the item's background colour.
    /// </summary>
    private void SetSelectedStyleAction(bool isSelected, GameObject listUIItem)
    {
        ContactUI recordItem = listUIItem.GetComponentInChildren<ContactUI>();
        if (recordItem == null)
        {
            Debug.LogError("recordItem not found");
            return;
        }

        recordItem.SetContactBackgroundColor(isSelected);
        

    }

    /// <summary>
    /// Builds the detail text for one contact. The name and corporation line is added only when
    /// CharacterName is non-empty; the empty-cabin case replaces the whole text with a fixed label
    /// and turns off the chat button.
    /// </summary>
    private void SelectContactItem(int index)
    {
        string contactInfo = string.Empty;
        Contact contact = Contacts[index];
        bool needToEnableChatButton = true;

        if (!string.IsNullOrEmpty(contact.CharacterName))
        {
            contactInfo += "Имя: " + contact.CharacterName + "\nКорпорация: " + contact.CorporationName;
        }
        switch (contact.ContactType)
        { 
            case ContactType.Pilots:
                // For pilots, HangarNumber is turned into a dock platform name when InStation is
                // true; otherwise a fixed "in space" label is used.
                contactInfo = contactInfo + "\nКорабль: " + contact.ShipName + "\n" + (contact.InStation ? TextHelper.GetDockPlatformName(contact.HangarNumber) : "В космосе");
                break;
            case ContactType.Passengers:
                contactInfo += "\nПассажир в каюте";
                break;
            case ContactType.EmptyCabin:
                contactInfo = "Пустая каюта";
                needToEnableChatButton = false;
                break;
            case ContactType.MyContacts:
                contactInfo = contactInfo + "\n" + (contact.InStation ? TextHelper.GetDockPlatformName(contact.HangarNumber) : "В космосе");
                break;
            // The default branch covers agents and shows HangarNumber as the agent level; an agent
            // built with AgentLevel 3 shows level 3 here.
            default:
                contactInfo += "\nУровень агента: " + contact.HangarNumber;
                break;
        }

        _currentContactImage.gameObject.SetActive(contact.ContactType != ContactType.EmptyCabin);
        if (contact.ContactType != ContactType.EmptyCabin)
        {
            SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, contact.AvatarId, _currentContactImage);
        }

        _button2Title.text = "Начать разговор";
        SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, "Chat", _button2Image);
        // The name is copied into a local for the closure. Listeners are removed first so the
        // button only ever starts a dialog with the most recently selected contact.
        string agentName = contact.CharacterName;
        _button2.onClick.RemoveAllListeners();
        _button2.onClick.AddListener(() => StartDialog(agentName));
        // The button is configured even for empty cabins but then stays hidden there.
        _button2.gameObject.SetActive(needToEnableChatButton);

        
        _currentItemText.text = contactInfo;
    }

        /// <summary>
        /// Acts only while the button is visible, then clears and hides it, so repeated clicks send
        /// a single request. CurrentDialog is reset to an empty node before the request. For pilots
        /// and other kinds no request is sent, but the view still switches to the dialog.
        /// </summary>
        private void StartDialog(string agentName)
        {
            if (_button2.gameObject.activeSelf)
            {
                _button2.onClick.RemoveAllListeners();
                _button2.gameObject.SetActive(false);
                MainDataModel.CurrentDialog = new DialogNode();



                switch (_contactType)
                {
                    case ContactType.Agents:
                        MainController.AppServerClient.send(CommandEnum.GetDialog, agentName);
                        break;
                    case ContactType.Passengers:
                        MainController.AppServerClient.send(CommandEnum.GetDialogWithPassenger, agentName);
                        break;
                    default:
                        break;
                }
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.DialogView);
            }
        }
}
