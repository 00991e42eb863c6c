/*
 * Holds the client's shared game state in static fields that other code reads and writes directly.
 * Most members are plain lists or flags. A few are properties whose setters store the value and
 * then set NeedUpdate on a view held by ViewGlobalController, so that view redraws later.
 * CurrentCharacter also raises MainPlayerController.NeedUpdateLocation when the instance or system
 * changes. CurrentDialog advances CheckNewDialogEventStatus, and MyContactsList replaces its list
 * only when the contents differ.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using SqlAdapter;

internal static class MainDataModel
{

    internal static bool IsNewUpdateForUIWithoutServer = false;

    internal static List<ChatMessage> MessageList = new List<ChatMessage>();
    internal static List<Character> CharacterList = new List<Character>();

    internal static Station CurrentStation = null;
    internal static List<CommonItem> CurrentStationStorage = new List<CommonItem>();
    internal static List<CommonItem> CurrentCargo = new List<CommonItem>();
    internal static List<Ship> CurrentHangar = new List<Ship>();

    internal static StarSystem CurrentSystem = new StarSystem();
    internal static List<Target> PlayerTargets = new List<Target>();
    internal static List<Ship> ShipsOnAroundDock = new List<Ship>();
    internal static List<Wreck> Wrecks = new List<Wreck>();
    internal static Wreck CurrentSelectedForLootWreck = new Wreck();
    internal static Container CurrentSelectedForLootContainer = new Container();
    internal static List<Container> Containers = new List<Container>();
    internal static List<NavigationBeacon> Beacons = new List<NavigationBeacon>();

    internal static List<StarSystem> StarSystems = new List<StarSystem>();
    internal static List<Mail> UserMails = new List<Mail>();
    internal static bool IsJumpingStart = false;
    internal static bool JumpRotate = false;
    internal static ShipBasic PlayerShip = null;

    internal static bool NewStationData = false;
    internal static bool NeedClearDynamicLocationData = false;
    internal static List<Station> Stations = new List<Station>();

    internal static int NewOnlineCount = -1;

    internal static bool LastEquipmentWithCargo = false;
    internal static bool LastEquipmentWithCabin = false;

    internal static List<UserSkill> UserSkills = new List<UserSkill>();
    internal static List<LearningSkill> CurrentLearningUserSkills = new List<LearningSkill>();

    internal static List<UserProductionScheme> UserProductionSchemes = new List<UserProductionScheme>();
    internal static List<CurrentProduction> UserCurrentProduction = new List<CurrentProduction>();

    /// <summary>
    /// Starts with an Empty line type, so readers get a non-null object before any line is
    /// selected.
    /// </summary>
    internal static ProductionLine CurrentStationSelectedLinesByType = new ProductionLine()
    {
        LineType = ProductionLineType.Empty
    };

    internal static List<Market> MarketItems = new List<Market>();
    internal static List<Market> MarketOrders = new List<Market>();

    internal static List<Market> MarketCharacterGoods = new List<Market>();
    internal static List<Market> MarketCharacterOrders = new List<Market>();

    internal static List<Asteroid> Asteroids = new List<Asteroid>();

    /// <summary>
    /// Tracks a dialog check: a caller sets SendedToServer, and the CurrentDialog setter is the
    /// only place here that moves it to NewDialog or WithoutDialog.
    /// </summary>
    internal enum CheckDialogEventStatus
    {
        Empty,
        SendedToServer,
        NewDialog,
        WithoutDialog
    }

    /// <summary>
    /// The CurrentDialog setter changes this only while it equals SendedToServer, so the status
    /// must be set before the dialog result is assigned.
    /// </summary>
    internal static CheckDialogEventStatus CheckNewDialogEventStatus = CheckDialogEventStatus.Empty;

    /// <summary>
    /// Assign through AgentsOnStation so AgentsView is flagged; adding to or removing from this
    /// list in place flags nothing.
    /// </summary>
    private static List<Agent> _agentsOnStation = new List<Agent>();

    internal static List<Agent> AgentsWithStartedMissions = new List<Agent>();
    internal static List<MissionInfo> Missions = new List<MissionInfo>();

    internal static List<Passenger> PassengersOnCabin = new List<Passenger>();

    internal static List<Passenger> PassengersOnCapsulesOnCargo = new List<Passenger>();

    internal static List<ShipBasic> Ships = new List<ShipBasic>();

    [System.Obsolete]
    internal static List<ShipBasic> ShipsOnStation = new List<ShipBasic>();

    internal static Character NeedLoadLocation;

    internal static Login Login;
    internal static Instance CurrentInstance;
    private static Character _currentCharacter;

    /// <summary>
    /// Assigning a character always flags CharacterTabView, and flags a location update only when
    /// an earlier character existed and the new one differs in InstanceID or SystemID.
    /// </summary>
    internal static Character CurrentCharacter
    {
        get
        {
            return _currentCharacter;
        }
        set
        {
            bool isLocationChange = false;
            // The first assignment never counts as a location change, because there is nothing to
            // compare against; after that, value must be non-null, since its InstanceID is read.
            if (_currentCharacter != null)
            {
                if (_currentCharacter.InstanceID != value.InstanceID || _currentCharacter.SystemID != value.SystemID)
                {
                    isLocationChange = true;
                }
            }

            // The new character is stored before the flags are raised, so a view that reacts to
            // them reads the updated value.
            _currentCharacter = value;
            ViewGlobalController.CharacterTabView.NeedUpdate = true;

            if (isLocationChange)
            {
                MainPlayerController.NeedUpdateLocation = true;
            }
        }
    }

    private static int _wallet;

    /// <summary>
    /// Plain pass-through: unlike the other properties here, setting the wallet notifies no view.
    /// </summary>
    internal static int Wallet
    {
        get
        {
            return _wallet;
        }
        set
        {
            _wallet = value;
        }
    }

    private static DialogNode _currentDialog;

    /// <summary>
    /// Every assignment, including null, flags DialogView for a general update and a dialog update.
    /// </summary>
    internal static DialogNode CurrentDialog
    {
        get
        {
            return _currentDialog;
        }
        set
        {
            _currentDialog = value;

            // Example: after a request marks the status SendedToServer, assigning null records
            // WithoutDialog and assigning a node records NewDialog; in any other status the status
            // is left as it is.
            if (CheckNewDialogEventStatus == CheckDialogEventStatus.SendedToServer)
            {
                if (_currentDialog == null)
                {
                    CheckNewDialogEventStatus = CheckDialogEventStatus.WithoutDialog;
                }
                else
                {
                    CheckNewDialogEventStatus = CheckDialogEventStatus.NewDialog;
                }
            }

            ViewGlobalController.DialogView.NeedUpdate = true;
            ((DialogUIViewLogic)ViewGlobalController.DialogView).NeedUpdateDialog = true;
        }
    }

    internal static List<Agent> AgentsOnStation
    {
        get { return _agentsOnStation; }
        set
        {
            _agentsOnStation = value;
            ViewGlobalController.AgentsView.NeedUpdate = true;
        }
    }

    private static List<Contact> _contacts = new List<Contact>();

    internal static List<Contact> Contacts
    {
        get { return _contacts; }
        set
        {
            _contacts = value;
            ViewGlobalController.ContactsView.NeedUpdate = true;
        }
    }

    private static List<Contact> _myContacts = new List<Contact>();

    /// <summary>
    /// The setter keeps the existing list when NeedContactUpdate finds no difference, and it flags
    /// no view in either case.
    /// </summary>
    internal static List<Contact> MyContactsList
    {
        get
        {
            return _myContacts;
        }
        set
        {
            if (NeedContactUpdate(_myContacts, value))
            {
                _myContacts = value;
            }
        }
    }

    /// <summary>
    /// Compares the lists position by position and checks only name, avatar, station flag and
    /// corporation. Example: the same two contacts in swapped order return true, while a change in
    /// any other Contact field returns false.
    /// </summary>
    private static bool NeedContactUpdate(List<Contact> oldValue, List<Contact> newValue)
    {
        // A count mismatch returns true before the loop, which also keeps indexing within the
        // shorter list.
        if (oldValue.Count != newValue.Count)
        {
            return true;
        }

        for (int i = 0; i < oldValue.Count; i++)
        {
            if (oldValue[i].CharacterName != newValue[i].CharacterName
                || oldValue[i].AvatarId != newValue[i].AvatarId
                || oldValue[i].InStation != newValue[i].InStation
                || oldValue[i].CorporationName != newValue[i].CorporationName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// NewsID 0 gives an initial non-null selection before any news is chosen.
    /// </summary>
    private static News _selectedNews = new News() { NewsID = 0 };

    internal static News SelectedNews
    {
        get
        {
            return _selectedNews;
        }
        set
        {
            _selectedNews = value;
            ViewGlobalController.NewsView.NeedUpdate = true;
        }
    }

    private static List<Rating> _ratingList = new List<Rating>();
    /// <summary>
    /// Setting the list flags RatingView; changing the current list in place does not.
    /// </summary>
    internal static List<Rating> RatingList
    {
        get
        {
            return _ratingList;
        }
        set
        {
            _ratingList = value;
            ViewGlobalController.RatingView.NeedUpdate = true;
        }
    }

    private static List<Feedback> _votingList = new List<Feedback>();
    /// <summary>
    /// Like RatingList, only assigning a new list flags VotingView.
    /// </summary>
    internal static List<Feedback> VotingList
    {
        get
        {
            return _votingList;
        }
        set
        {
            _votingList = value;
            ViewGlobalController.VotingView.NeedUpdate = true;
        }
    }

}
