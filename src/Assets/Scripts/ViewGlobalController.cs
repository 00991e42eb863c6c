/*
 * Keeps references to the game's UI panels and switches which one is shown. Start copies each
 * Inspector-assigned panel into a static field, so static methods anywhere in the program can open
 * and close panels. On the first Update it opens the editor or the login screen. OpenUIByIndex
 * toggles the panel chosen by a FastUI entry and sends server requests before some panels open. It
 * then decides whether the space or station background view should show. CurrentView records the
 * panel treated as open, which CloseView hides and which CloseCurrentAndOpenNewUI replaces; all of
 * these static methods depend on Start having filled the static fields first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The statics are shared by every instance, so if more than one ViewGlobalController runs Start,
/// whichever runs last decides the values in the static fields.
/// </summary>
public class ViewGlobalController : MonoBehaviour
{
    #region SerializeField ViewGlobal

    /// <summary>
    /// Each serialized field is assigned in the Inspector and has a static counterpart in the View
    /// region. Start checks every one for null. A missing field is logged, disables the component
    /// and leaves its static counterpart unassigned.
    /// </summary>
    [SerializeField]
    private BaseUIViewLogic InSpaceUI;
    [SerializeField]
    private BaseUIViewLogic _terminalTabControllerUI;
    [SerializeField]
    private BaseUIViewLogic MapUI;
    [SerializeField]
    private BaseUIViewLogic CreateCharacterUI;
    [SerializeField]
    private BaseUIViewLogic SelectCharacterUI;
    [SerializeField]
    private BaseUIViewLogic LoginUI;
    [SerializeField]
    private BaseUIViewLogic EquipmentUI;
    [SerializeField]
    private BaseUIViewLogic MenuPanelUI;
    [SerializeField]
    private BaseUIViewLogic ChatUI;
    [SerializeField]
    private BaseUIViewLogic CharacterTabUI;
    [SerializeField]
    private BaseUIViewLogic _characterTabControllerUI;
    [SerializeField]
    private BaseUIViewLogic _containerAndWreckUI;
    [SerializeField]
    private BaseUIViewLogic _storageUI;
    [SerializeField]
    private BaseUIViewLogic _marketTabControllerUI;
    [SerializeField]
    private BaseUIViewLogic NotificationPanelUI;
    [SerializeField]
    private BaseUIViewLogic ContactsUI;
    [SerializeField]
    private BaseUIViewLogic HangarUI;
    [SerializeField]
    private BaseUIViewLogic SettingsUI;
    [SerializeField]
    private BaseUIViewLogic ShipsCalculatorUI;
    [SerializeField]
    private BaseUIViewLogic UndockCheckUI;
    [SerializeField]
    private BaseUIViewLogic AlertUI;
    [SerializeField]
    private BaseUIViewLogic EditorUI;
    [SerializeField]
    private BaseUIViewLogic LoadingUI;
    [SerializeField]
    private BaseUIViewLogic InfoPanelUI;
    [SerializeField]
    private BaseUIViewLogic ScannerUI;
    [SerializeField]
    private BaseUIViewLogic DialogUI;
    [SerializeField]
    private BaseUIViewLogic AboutVersionUI;
    [SerializeField]
    private BaseUIViewLogic RegistrationUI;
    [SerializeField]
    private BaseUIViewLogic _productionAndSchemesUI;
    [SerializeField]
    private BaseUIViewLogic _newsUI;
    [SerializeField]
    private BaseUIViewLogic _faqUI;
    [SerializeField]
    private BaseUIViewLogic _warpInfoUI;
    [SerializeField]
    private BaseUIViewLogic _ratingUI;
    [SerializeField]
    private BaseUIViewLogic _feedBackUI;
    [SerializeField]
    private BaseUIViewLogic _stationOnlyDockUI;
    [SerializeField]
    private BaseUIViewLogic _agentsAndMissionsUI;
    [SerializeField]
    private BaseUIViewLogic _agentsUI;
    [SerializeField]
    private BaseUIViewLogic _marketGoodsUI;
    [SerializeField]
    private BaseUIViewLogic _marketOrdersUI;
    [SerializeField]
    private BaseUIViewLogic _marketMyGoodsUI;
    [SerializeField]
    private BaseUIViewLogic _marketMyOrdersUI;
    [SerializeField]
    private BaseUIViewLogic _shipAndDockTabControllerUI;
    [SerializeField]
    private BaseUIViewLogic _infoDescriptionTabUI;
    [SerializeField]
    private BaseUIViewLogic _infoParametersTabUI;
    [SerializeField]
    private BaseUIViewLogic _infoNeedSkillsTabUI;
    [SerializeField]
    private BaseUIViewLogic _shipAndCargoTabControllerUI;
    [SerializeField]
    private BaseUIViewLogic _cargoUI;
    [SerializeField]
    private BaseUIViewLogic _cabinsUI;
    [SerializeField]
    private BaseUIViewLogic _mapSolarUI;
    [SerializeField]
    private BaseUIViewLogic _mapSystemsUI;
    [SerializeField]
    private BaseUIViewLogic _overviewUI;
    [SerializeField]
    private BaseUIViewLogic _functionPanelUI;
    [SerializeField]
    private BaseUIViewLogic _votingUI;
    [SerializeField]
    private BaseUIViewLogic ItemCountUI;
    [SerializeField]
    private BaseUIViewLogic SeletectItemUI;
    [SerializeField]
    private BaseUIViewLogic FastPanelUI;
  
    #endregion

    #region View
    /// <summary>
    /// Static mirrors of the serialized fields, used by the static methods below and by other
    /// classes. Each stays null until Start copies a non-null serialized field into it, so calling
    /// the static methods before Start has run hits null references.
    /// </summary>
    internal static BaseUIViewLogic InSpaceView;
    internal static BaseUIViewLogic TerminalTabControllerView;
    internal static BaseUIViewLogic MapView;
    internal static BaseUIViewLogic CreateCharacterView;
    internal static BaseUIViewLogic SelectCharacterView;
    internal static BaseUIViewLogic LoginView;
    internal static BaseUIViewLogic EquipmentView;
    internal static BaseUIViewLogic MenuPanelView;
    internal static BaseUIViewLogic ChatView;
    internal static BaseUIViewLogic CharacterTabView;
    internal static BaseUIViewLogic CharacterTabControllerView;
    internal static BaseUIViewLogic CargoAndWreckView;
    internal static BaseUIViewLogic StorageView;
    internal static BaseUIViewLogic MarketTabControllerView;
    internal static BaseUIViewLogic NotificationPanelView;
    internal static BaseUIViewLogic ContactsView;
    internal static BaseUIViewLogic HangarView;
    internal static BaseUIViewLogic SettingsView;
    internal static BaseUIViewLogic ShipsCalculatorView;
    internal static BaseUIViewLogic UndockCheckView;
    internal static BaseUIViewLogic AlertView;
    internal static BaseUIViewLogic EditorView;
    internal static BaseUIViewLogic LoadingView;
    internal static BaseUIViewLogic InfoPanelView;
    internal static BaseUIViewLogic ScannerView;
    internal static BaseUIViewLogic DialogView;
    internal static BaseUIViewLogic AboutVersionView;
    internal static BaseUIViewLogic RegistrationView;
    internal static BaseUIViewLogic ProductionAndSchemesView;
    internal static BaseUIViewLogic NewsView;
    internal static BaseUIViewLogic FAQView;
    internal static BaseUIViewLogic WarpInfoView;
    internal static BaseUIViewLogic RatingView;
    internal static BaseUIViewLogic FeedBackView;
    internal static BaseUIViewLogic StationOnlyDockView;
    internal static BaseUIViewLogic AgentsAndMissionsView;
    internal static BaseUIViewLogic AgentsView;
    internal static BaseUIViewLogic MarketGoodsView;
    internal static BaseUIViewLogic MarketOrdersView;
    internal static BaseUIViewLogic MarketMyGoodsView;
    internal static BaseUIViewLogic MarketMyOrdersView;
    internal static BaseUIViewLogic ShipAndDockTabControllerView;
    internal static BaseUIViewLogic InfoDescriptionTabView;
    internal static BaseUIViewLogic InfoParametersTabView;
    internal static BaseUIViewLogic InfoNeedSkillsTabView;
    internal static BaseUIViewLogic ShipAndCargoTabControllerView;
    internal static BaseUIViewLogic CargoView;
    internal static BaseUIViewLogic CabinsView;
    internal static BaseUIViewLogic MapSolarView;
    internal static BaseUIViewLogic MapSystemsView;
    internal static BaseUIViewLogic OverviewView;
    internal static BaseUIViewLogic FunctionPanelView;
    internal static BaseUIViewLogic VotingView;
    internal static BaseUIViewLogic ItemCountView;
    internal static BaseUIViewLogic SelectItemView;
    internal static BaseUIViewLogic FastPanelView;
    #endregion

    /// <summary>
    /// Makes the startup panel selection in Update run exactly once. It runs in the first Update
    /// rather than in Start, so by then this component's Start has already filled the static
    /// fields.
    /// </summary>
    private bool _isFirstUpdate = true;
    /// <summary>
    /// Backing store for CurrentView, shared across all instances because it is static.
    /// </summary>
    private static BaseUIViewLogic _currentView;

    /// <summary>
    /// The panel treated as open, which CloseView and the toggle logic hide. It is set by Update in
    /// login mode, by CloseCurrentAndOpenNewUI and by OpenBackgroundUI. OpenNewUI and NewOnVersion
    /// show panels without changing it.
    /// </summary>
    internal static BaseUIViewLogic CurrentView
    {
      get
      {
        return _currentView;
      }
      set
      {
        _currentView = value;
      }
    }

    /// <summary>
    /// Every check below runs even after an earlier one fails, because setting enabled to false
    /// does not leave the method. One run therefore logs every missing reference, not just the
    /// first one. A disabled component then gets no Update calls, so the startup panel is never
    /// opened.
    /// </summary>
    void Start()
    {
      #region Set Field View
        if (InSpaceUI == null)
        {
            Debug.Log("InSpaceUI is not set.");
            enabled = false;
        }
        else
        {
            InSpaceView = InSpaceUI;
        }
          if (_terminalTabControllerUI == null)
      {
          Debug.Log("_terminalTabControllerUI is not set.");
        enabled = false;
      }
      else
      {
          TerminalTabControllerView = _terminalTabControllerUI;
      }
      if (MapUI == null)
      {
        Debug.Log("MapUI is not set.");
        enabled = false;
      }
      else
      {
        MapView = MapUI;
      }
      if (CreateCharacterUI == null)
      {
        Debug.Log("CreateCharacterUI is not set.");
        enabled = false;
      }
      else
      {
        CreateCharacterView = CreateCharacterUI;
      }
      if (SelectCharacterUI == null)
      {
        Debug.Log("SelectCharacterUI is not set.");
        enabled = false;
      }
      else
      {
        SelectCharacterView = SelectCharacterUI;
      }
      if (LoginUI == null)
      {
        Debug.Log("LoginUI is not set.");
        enabled = false;
      }
      else
      {
        LoginView = LoginUI;
      }
      if (EquipmentUI == null)
      {
        Debug.Log("EquipmentUI is not set.");
        enabled = false;
      }
      else
      {
        EquipmentView = EquipmentUI;
      }
     
      if (MenuPanelUI == null)
      {
        Debug.Log("MenuPanelUI is not set.");
        enabled = false;
      }
      else
      {
        MenuPanelView = MenuPanelUI;
      }
      if (ChatUI == null)
      {
        Debug.Log("ChatUI is not set.");
        enabled = false;
      }
      else
      {
        ChatView = ChatUI;
      }
      if (CharacterTabUI == null)
      {
        Debug.Log("CharacterTabUI is not set.");
        enabled = false;
      }
      else
      {
        CharacterTabView = CharacterTabUI;
      }
      if (_characterTabControllerUI == null)
      {
        Debug.Log("_characterTabControllerUI is not set.");
        enabled = false;
      }
      else
      {
          CharacterTabControllerView = _characterTabControllerUI;
      }

      if (_agentsAndMissionsUI == null)
      {
        Debug.Log("_agentsAndMissionsTabControllerUI is not set.");
        enabled = false;
      }
      else
      {
          AgentsAndMissionsView = _agentsAndMissionsUI;
      }
       
      if (_agentsUI == null)
      {
          Debug.Log("_agentsUI is not set.");
          enabled = false;
      }
      else
      {
          AgentsView = _agentsUI;
      }
       
      if (_containerAndWreckUI == null)
      {
        Debug.Log("_containerAndWreckUI is not set.");
        enabled = false;
      }
      else
      {
          CargoAndWreckView = _containerAndWreckUI;
      }
        if (_storageUI==null)
        {
            Debug.Log("StorageUI is not set.");
            enabled = false;
        }
        else
        {
            StorageView = _storageUI; 
        }
        if (_cargoUI == null)
      {
        Debug.Log("_cargoUI is not set.");
        enabled = false;
      }
      else
      {
          CargoView = _cargoUI;
      }
        if (_cabinsUI == null)
        {
            Debug.Log("_cabinsUI is not set.");
            enabled = false;
        }
        else
        {
            CabinsView = _cabinsUI;
        }
      if (_marketTabControllerUI == null)
      {
        Debug.Log("_marketTabControllerUI is not set.");
        enabled = false;
      }
      else
      {
          MarketTabControllerView = _marketTabControllerUI;
      }
      if (_marketGoodsUI == null)
      {
        Debug.Log("_marketGoodsUI is not set.");
        enabled = false;
      }
      else
      {
          MarketGoodsView = _marketGoodsUI;
      }
        if (_marketOrdersUI == null)
        {
            Debug.Log("_marketOrdersUI is not set.");
            enabled = false;
        }
        else
        {
            MarketOrdersView = _marketOrdersUI;
        }
        if (_marketMyGoodsUI == null)
        {
            Debug.Log("_marketMyGoodsUI is not set.");
            enabled = false;
        }
        else
        {
            MarketMyGoodsView = _marketMyGoodsUI;
        }
        if (_marketMyOrdersUI == null)
        {
            Debug.Log("_marketMyOrdersUI is not set.");
            enabled = false;
        }
        else
        {
            MarketMyOrdersView = _marketMyOrdersUI;
        }
      if (_infoDescriptionTabUI == null)
      {
        Debug.Log("_infoDescriptionTabUI is not set.");
        enabled = false;
      }
      else
      {
          InfoDescriptionTabView = _infoDescriptionTabUI;
      }
        
      if (_infoParametersTabUI == null)
      {
        Debug.Log("_infoParametersTabUI is not set.");
        enabled = false;
      }
      else
      {
          InfoParametersTabView = _infoParametersTabUI;
      }
        if (_infoNeedSkillsTabUI == null)
        {
            Debug.Log("_infoNeedSkillsTabUI is not set.");
            enabled = false;
        }
        else
        {
            InfoNeedSkillsTabView = _infoNeedSkillsTabUI;
        }
      if (NotificationPanelUI == null)
      {
        Debug.Log("NotificationPanelUI is not set.");
        enabled = false;
      }
      else
      {
          NotificationPanelView = NotificationPanelUI;
          
          // Takes the first Text component found on the notification panel or its children. It
          // blanks that text so the panel starts with no message. If no Text is found, the
          // component is disabled like a missing panel reference.
          var message = NotificationPanelView.GetComponentInChildren<Text>();
          if (message == null)
        {
            Debug.Log("NotificationPanelUI.Text is not set.");
            enabled = false;
        }
        else
        {
            message.text = string.Empty;
        }
      }
      if (ContactsUI == null)
      {
        Debug.Log("ContactsUI is not set.");
        enabled = false;
      }
      else
      {
        ContactsView = ContactsUI;
      }
      if (HangarUI == null)
      {
        Debug.Log("HangarUI is not set.");
        enabled = false;
      }
      else
      {
        HangarView = HangarUI;
      }
     
      if (SettingsUI == null)
      {
        Debug.Log("SettingsUI is not set.");
        enabled = false;
      }
      else
      {
        SettingsView = SettingsUI;
      }
      if (ShipsCalculatorUI == null)
      {
        Debug.Log("ShipsCalculatorUI is not set.");
        enabled = false;
      }
      else
      {
        ShipsCalculatorView = ShipsCalculatorUI;
      }
       if (UndockCheckUI == null)
       {
          Debug.Log("UndockCheckUI is not set.");
          enabled = false;
       }
       else
       {
          UndockCheckView = UndockCheckUI ;
       }
      
       if (FastPanelUI == null)
      {
        Debug.Log("FastPanelUI is not set.");
        enabled = false;
      }
      else
      {
          FastPanelView = FastPanelUI;
      }

      if (AlertUI == null)
      {
        Debug.Log("AlertUI is not set.");
        enabled = false;
      }
      else
      {
          AlertView = AlertUI;
      }
      if (EditorUI == null)
      {
        Debug.Log("EditorUI is not set.");
        enabled = false;
      }
      else
      {
        EditorView = EditorUI;
      }

      if (LoadingUI == null)
      {
        Debug.Log("LoadingUI is not set.");
        enabled = false;
      }
      else
      {
        LoadingView = LoadingUI;
      }
      if (InfoPanelUI == null)
      {
        Debug.Log("InfoPanelUI is not set.");
        enabled = false;
      }
      else
      {
        InfoPanelView = InfoPanelUI;
      }
      if (ItemCountUI == null)
      {
        Debug.Log("ItemCountUI is not set.");
        enabled = false;
      }
      else
      {
          ItemCountView = ItemCountUI;
      }
      if (SeletectItemUI == null)
      {
        Debug.Log("SeletectItemUI is not set.");
        enabled = false;
      }
      else
      {
          SelectItemView = SeletectItemUI;
      }
      if (ScannerUI == null)
      {
        Debug.Log("ScannerUI is not set.");
        enabled = false;
      }
      else
      {
        ScannerView = ScannerUI;
      }

      if (DialogUI == null)
      {
        Debug.Log("DialogUI is not set.");
        enabled = false;
      }
      else
      {
        DialogView = DialogUI;
      }

        if (AboutVersionUI == null)
        {
            Debug.Log("AboutVersionUI is not set.");
            enabled = false;
        }
        else
        {
            AboutVersionView = AboutVersionUI;
        }
      
        if (RegistrationUI == null)
        {
            Debug.Log("RegistrationUI is not set.");
            enabled = false;
        }
        else
        {
            RegistrationView = RegistrationUI;
        }

        if (_productionAndSchemesUI == null)
        {
            Debug.Log("_productionTabControllerUI is not set.");
            enabled = false;
        }
        else
        {
            ProductionAndSchemesView = _productionAndSchemesUI;
        }
        if (_newsUI == null)
      {
        Debug.Log("_newsUI is not set.");
        enabled = false;
      }
      else
      {
          NewsView = _newsUI;
      }
        if (_faqUI == null)
      {
        Debug.Log("_faqUI is not set.");
        enabled = false;
      }
      else
      {
          FAQView = _faqUI;
      }
        if (_warpInfoUI == null)
        {
            Debug.Log("_warpInfoUI is not set.");
            enabled = false;
        }
        else
        {
            WarpInfoView = _warpInfoUI;
        }
        if (_ratingUI == null)
        {
            Debug.Log("_ratingUI is not set.");
            enabled = false;
        }
        else
        {
            RatingView = _ratingUI;
        }
        if (_feedBackUI == null)
        {
            Debug.Log("_feedBackUI is not set.");
            enabled = false;
        }
        else
        {
            FeedBackView = _feedBackUI;
        }
        if (_stationOnlyDockUI == null)
        {
            Debug.Log("_stationOnlyDockUI is not set.");
            enabled = false;
        }
        else
        {
            StationOnlyDockView = _stationOnlyDockUI;
        }
        if (_shipAndDockTabControllerUI == null)
        {
            Debug.Log("_shipAndDockTabControllerUI is not set.");
            enabled = false;
        }
        else
        {
            ShipAndDockTabControllerView = _shipAndDockTabControllerUI;
        }
        if (_shipAndCargoTabControllerUI == null)
        {
            Debug.Log("_shipAndCargoTabControllerUI is not set.");
            enabled = false;
        }
        else
        {
            ShipAndCargoTabControllerView = _shipAndCargoTabControllerUI;
        }
        if (_mapSolarUI == null)
        {
            Debug.Log("_mapSolarUI is not set.");
            enabled = false;
        }
        else
        {
            MapSolarView = _mapSolarUI;
        }
        if (_mapSystemsUI == null)
        {
            Debug.Log("_mapSystemsUI is not set.");
            enabled = false;
        }
        else
        {
            MapSystemsView = _mapSystemsUI;
        }
       if (_overviewUI == null)
      {
         Debug.Log("_overviewUI is not set.");
        enabled = false;
      }
      else
      {
          OverviewView = _overviewUI;
      }
       if (_functionPanelUI == null)
       {
          Debug.Log("_functionPanelUI is not set.");
          enabled = false;
       }
       else
       {
           FunctionPanelView = _functionPanelUI;
       }
       if (_votingUI == null)
       {
           Debug.Log("_votingUI is not set.");
           enabled = false;
       }
       else
       {
           VotingView = _votingUI;
       }

        #endregion
    }
    
    /// <summary>
    /// After the first frame this only tests the flag and returns.
    /// </summary>
    void Update()
    {
      if (_isFirstUpdate)
      {
        _isFirstUpdate = false;
        // In edit mode the editor view is shown but CurrentView is not set here. In every other
        // case the login view is shown and becomes CurrentView, so a later CloseView or toggle
        // hides it.
        if (MainObjectScript.IsEditMode)
        {
          EditorView.SetActive(true);
        }
        else
        {
          LoginView.SetActive(true);
          CurrentView = LoginView;
        }
        // The fast panel starts hidden in both modes.
        FastPanelView.SetActive(false);
      }
    }

    /// <summary>
    /// Custom logic on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        // Stops the login client and drops the reference. Any exception is caught and logged,
        // including the NullReferenceException raised when LoginClient is already null, so
        // application quit continues anyway.
        try
        {
            MainController.LoginClient.stop();
            MainController.LoginClient = null;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }
    /// <summary>
    /// A public instance method that Unity UI events can bind to, passing through to the static
    /// CloseView.
    /// </summary>
    public void CloseCurrentView()
    {
      CloseView();
    }
    /// <summary>
    /// Hides CurrentView, then reopens the background view for the current game state. It resets
    /// the fast-panel buttons' active status and flags the fast panel to refresh. CurrentView must
    /// not be null here. In a state that is neither space nor station, OpenBackgroundUI does
    /// nothing, so no panel is left visible.
    /// </summary>
    internal static void CloseView()
    {
      CloseCurrentUI(CurrentView.gameObject);
      OpenBackgroundUI();
      FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
      FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// Most cases follow one toggle pattern. If the target panel is hidden, it replaces CurrentView
    /// and fastUI.IsActive becomes true. If it is visible and the menu panel is hidden, the target
    /// is hidden and IsActive is left as it was. If the menu panel is visible, the target stays and
    /// IsActive becomes true. For example, pressing Chat while the chat is open and the menu is
    /// closed hides the chat; if IsActive is false, the background view is reopened at the end.
    /// </summary>
    internal static void OpenUIByIndex(FastUI fastUI)
    {
      // Choosing any entry other than the map clears the map state first, so no map mode carries
      // over into other panels.
      if (fastUI.TypeUI != FastUIType.Maps && MainController.MapState != MapStateEnum.Empty)
      {
          MainController.MapState = MapStateEnum.Empty;
      }
      switch (fastUI.TypeUI)
      {
        case FastUIType.Maps:
          if (MapView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, MapView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            // Closing the map by toggling also clears the map state before hiding the view.
            MainController.MapState = MapStateEnum.Empty;
            MapView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Equipment:
          if (EquipmentView.activeSelf == false)
          {
              // The current ship is requested from the server before the equipment panel opens.
              // The flag is cleared so the equipment tab runs in normal mode rather than
              // calculator mode.
              MainController.AppServerClient.send(CommandEnum.GetCurrentShip, string.Empty);
              EquipmentTab.IsShipCalculator = false;
              CloseCurrentAndOpenNewUI(CurrentView, EquipmentView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false && EquipmentTab.IsShipCalculator)
          {
              // The equipment view is already visible in calculator mode, so the code switches it
              // back to normal mode in place. It re-requests the ship rather than closing the
              // panel.
              MainController.AppServerClient.send(CommandEnum.GetCurrentShip, string.Empty);
              EquipmentTab.IsShipCalculator = false;
              fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            EquipmentView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Chat:
          if (ChatView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, ChatView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            ChatView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.CharacterTabController:
          if (CharacterTabControllerView.activeSelf == false)
          {
              // Rating and voting data are requested before the character tab controller is shown,
              // so its tabs can refresh.
              RatingTab.SendUpdateRatingCommand();
              VotingTab.SendUpdateVotingCommand();
              CloseCurrentAndOpenNewUI(CurrentView, CharacterTabControllerView);
              fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            CharacterTabControllerView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Cargo:
          if (CargoAndWreckView.activeSelf == false)
          {
              // The cargo, wreck and container entries share one view, and
              // ItemListViewUIViewLogic.ViewState selects what it lists. Cargo also requests the
              // cargo contents from the server before opening.
              MainController.AppServerClient.send(CommandEnum.GetCargo, -1);
              ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.CargoView;
              CloseCurrentAndOpenNewUI(CurrentView, CargoAndWreckView);
            fastUI.IsActive = true;
          }
          else if ((MenuPanelView.activeSelf == false || CargoAndWreckView.activeSelf) 
                    && ((ItemListViewUIViewLogic.ViewState == ItemListViewUIViewLogic.ItemListViewState.WreckView)
                    || (ItemListViewUIViewLogic.ViewState == ItemListViewUIViewLogic.ItemListViewState.ContainerView)))
          {
              // This branch is reached only when the view is already active, so the first part of
              // the condition always holds and ViewState alone decides. When the shared view is
              // showing a wreck or a container, it switches to cargo in place without reopening,
              // and a second toggle then closes it.
              MainController.AppServerClient.send(CommandEnum.GetCargo, -1);
              ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.CargoView;
              fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            CargoAndWreckView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Storage:
          if (StorageView.activeSelf == false)
          {
              // The station stock is requested before the storage panel opens.
              MainController.AppServerClient.send(CommandEnum.StationGetStock, string.Empty);
              CloseCurrentAndOpenNewUI(CurrentView, StorageView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            StorageView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Market: 
          if (MarketTabControllerView.activeSelf == false)
          {
              ((MarketMyGoodsOrMyOrdersTab)MarketMyGoodsView).GetMyGoodsOrMyOrders();
              ((MarketMyGoodsOrMyOrdersTab)MarketMyOrdersView).GetMyGoodsOrMyOrders();

              // Both "my goods" and "my orders" lists are refreshed through casts to
              // MarketMyGoodsOrMyOrdersTab before the market opens. The casts throw if those views
              // are not of that type.
              CloseCurrentAndOpenNewUI(CurrentView, MarketTabControllerView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
              MarketTabControllerView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Contacts:
          if (ContactsView.activeSelf == false)
          {
              // Station agents and the contact list are both requested before the contacts panel
              // opens.
              MainController.AppServerClient.send(CommandEnum.GetAgentsByStation, string.Empty);
              MainController.AppServerClient.send(CommandEnum.GetContactList, string.Empty);
              CloseCurrentAndOpenNewUI(CurrentView, ContactsView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            ContactsView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Hangar:
          if (HangarView.activeSelf == false)
          {
              // Hangar ships are requested before the hangar panel opens.
              MainController.AppServerClient.send(CommandEnum.HangarShipGet, string.Empty);
              CloseCurrentAndOpenNewUI(CurrentView, HangarView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            HangarView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Settings:
          if (SettingsView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, SettingsView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            SettingsView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.ShipsCalculator:
          if (ShipsCalculatorView.activeSelf == false)
          {
              // Sets calculator mode, which is the same static flag the equipment entry clears,
              // before the calculator panel opens.
              EquipmentTab.IsShipCalculator = true;
              CloseCurrentAndOpenNewUI(CurrentView, ShipsCalculatorView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false && EquipmentTab.IsShipCalculator == false)
          {
              // The calculator view is visible but the flag is in normal mode, so the code
              // switches it to calculator mode instead of closing it.
              EquipmentTab.IsShipCalculator = true;
              fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            ShipsCalculatorView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.UndockCheck:
          // Builds the undock checklist and runs the ship checks against the player's ship, then
          // keeps only failed checks and warnings. If nothing is left, a Summary entry marked OK
          // is added; its IsWarning keeps the default false, so All holds. For example, if one of
          // several checks is a warning, one item remains, All is false and the checklist panel
          // opens.
          List<UndockCheck> undockCheckList = UndockCheck.InitUndockCheckList(false);
          UndockCheck.CheckShipSystems(ref undockCheckList, MainDataModel.PlayerShip.UserShipEquipment, MainDataModel.PlayerShip.ShipType, MainDataModel.PlayerShip.ShipCurrentValues, false);
          undockCheckList = undockCheckList.Where(item => item.CheckIsOk == false || item.IsWarning == true).ToList(); 
          if (undockCheckList.Count == 0)
          {
              undockCheckList.Add(new UndockCheck { CheckType = UndockCheck.UndockCheckType.Summary, CheckIsOk = true });
          }

          if (undockCheckList.All(item => item.CheckIsOk == true && item.IsWarning == false))
          {
              // Every check passed, so the undock info is updated directly. No panel opens and
              // IsActive is left unchanged.
              MainObjectScript.UpdateUndockInfo();
          } 
          else
          {
              UndockCheckUIViewLogic.UndockCheckList = undockCheckList;
              UndockCheckView.NeedUpdate = true;
              CloseCurrentAndOpenNewUI(CurrentView, UndockCheckView);
              fastUI.IsActive = true;
          }
          break;
            case FastUIType.Wreck:
                if (CargoAndWreckView.activeSelf == false)
                {
                    // Unlike cargo, switching to the wreck listing sends no server request here.
                    ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.WreckView;
                    CloseCurrentAndOpenNewUI(CurrentView, CargoAndWreckView);
                    fastUI.IsActive = true;
                }
                else if ((MenuPanelView.activeSelf == false || CargoAndWreckView.activeSelf)
                      && ((ItemListViewUIViewLogic.ViewState == ItemListViewUIViewLogic.ItemListViewState.CargoView)
                      || (ItemListViewUIViewLogic.ViewState == ItemListViewUIViewLogic.ItemListViewState.ContainerView)))
                {
                    ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.WreckView;
                    // Unlike the cargo case, this reruns the full open path on the already visible
                    // shared view. Because currentUI is hidden before newUI is shown, the view is
                    // deactivated and reactivated and its NeedUpdate is set again.
                    CloseCurrentAndOpenNewUI(CurrentView, CargoAndWreckView);
                    fastUI.IsActive = true;
                }
                else if (MenuPanelView.activeSelf == false)
                {
                    CargoAndWreckView.SetActive(false);
                }
                else
                {
                    fastUI.IsActive = true;
                }
                break;
            case FastUIType.Container:
                if (CargoAndWreckView.activeSelf == false)
                {
                    ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.ContainerView;
                    CloseCurrentAndOpenNewUI(CurrentView, CargoAndWreckView);
                    fastUI.IsActive = true;
                }
                else if ((MenuPanelView.activeSelf == false || CargoAndWreckView.activeSelf)
                      && ((ItemListViewUIViewLogic.ViewState == ItemListViewUIViewLogic.ItemListViewState.CargoView)
                      || (ItemListViewUIViewLogic.ViewState == ItemListViewUIViewLogic.ItemListViewState.WreckView)))
                {
                    ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.ContainerView;
                    // The same in-place switch as for wreck, this time to the container listing.
                    CloseCurrentAndOpenNewUI(CurrentView, CargoAndWreckView);
                    fastUI.IsActive = true;
                }
                else if (MenuPanelView.activeSelf == false)
                {
                    CargoAndWreckView.SetActive(false);
                }
                else
                {
                    fastUI.IsActive = true;
                }
                break;
            case FastUIType.Scanner:
                if (ScannerView.activeSelf == false)
                {
                    CloseCurrentAndOpenNewUI(CurrentView, ScannerView);
                    fastUI.IsActive = true;
                }
                else if (MenuPanelView.activeSelf == false)
                {
                    ScannerView.SetActive(false);
                }
                else
                {
                    fastUI.IsActive = true;
                }
                break;
            case FastUIType.Dialog:
                if (DialogView.activeSelf == false)
                {
                    CloseCurrentAndOpenNewUI(CurrentView, DialogView);
                    fastUI.IsActive = true;
                }
                else if (MenuPanelView.activeSelf == false)
                {
                    DialogView.SetActive(false);
                }
                else
                {
                    fastUI.IsActive = true;
                }
                break;
            case FastUIType.Production:
            if (ProductionAndSchemesView.activeSelf == false)
          {
              CloseCurrentAndOpenNewUI(CurrentView, ProductionAndSchemesView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
              ProductionAndSchemesView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.News:
          if (NewsView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, NewsView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            NewsView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.FAQ:
          if (FAQView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, FAQView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            FAQView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.FeedBack:
          if (FeedBackView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, FeedBackView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            FeedBackView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Terminal:
          if (TerminalTabControllerView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, TerminalTabControllerView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            TerminalTabControllerView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.ShipAndDock:
          if (ShipAndDockTabControllerView.activeSelf == false)
          {
              // Sends the same hangar-ships request as the Hangar entry before the ship-and-dock
              // tabs open.
              MainController.AppServerClient.send(CommandEnum.HangarShipGet, string.Empty);
              CloseCurrentAndOpenNewUI(CurrentView, ShipAndDockTabControllerView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            ShipAndDockTabControllerView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        case FastUIType.Overview:
          if (OverviewView.activeSelf == false)
          {
            CloseCurrentAndOpenNewUI(CurrentView, OverviewView);
            fastUI.IsActive = true;
          }
          else if (MenuPanelView.activeSelf == false)
          {
            OverviewView.SetActive(false);
          }
          else
          {
            fastUI.IsActive = true;
          }
          break;
        // Only hides CurrentView. IsActive is left unchanged, so the background logic below
        // decides what shows next.
        case FastUIType.Empty:
        CloseCurrentUI(CurrentView.gameObject);
          break;
        // Any unhandled type is only logged. The background and menu handling below still run.
        default:
          Debug.Log("Ошибка. Вызов функции не определен.");
          break;
      }
      // While in space, the function panel is flagged to refresh after any switch.
      if (MainController.GameState == GameStateEnum.GameOnSpace)
      {
          FunctionPanelView.NeedUpdate = true;
      }
      // When nothing ended up active and the warp info is hidden, the background view for the
      // current state is reopened. Otherwise both background views are hidden so they do not
      // remain under the opened panel. That also happens when nothing opened but the warp info is
      // visible.
      if (fastUI.IsActive == false && WarpInfoView.activeSelf == false)
      {
          OpenBackgroundUI();
      }
      else
      {
          InSpaceView.gameObject.SetActive(false);
          StationOnlyDockView.gameObject.SetActive(false);
      }
      
      // The menu panel is hidden after every call, whichever branch ran.
      MenuPanelView.SetActive(false);
    }

    /// <summary>
    /// Records the requested view as the tab controllers' opened view before resolving what to
    /// show. The loop walks from the parent up to the root and replaces newUI with every ancestor
    /// that has a TabControllerUI, so the highest such ancestor wins. For example, MarketGoodsView
    /// under MarketTabControllerView results in the market controller being shown while OpenedView
    /// holds the goods tab. The current panel is hidden before the new one is shown, so passing the
    /// same view twice reactivates it. currentUI must not be null.
    /// </summary>
    internal static void CloseCurrentAndOpenNewUI(BaseUIViewLogic currentUI, BaseUIViewLogic newUI)
    {
        TabControllerUI.OpenedView = newUI;
        for (var parent = newUI.transform.parent; parent != null; parent = parent.parent)
            if (parent.GetComponent<TabControllerUI>() != null) newUI = parent.GetComponent<TabControllerUI>();
        SetMarkerVisibility(newUI);
        currentUI.gameObject.SetActive(false);
      newUI.gameObject.SetActive(true);
      CurrentView = newUI;
      newUI.NeedUpdate = true;
    }

    /// <summary>
    /// In space or at a station, this shows the matching background view, flags it for refresh and
    /// makes it CurrentView. In any other state nothing is shown and CurrentView is left unchanged.
    /// </summary>
    internal static void OpenBackgroundUI()
    {
        if (MainController.GameState == GameStateEnum.GameOnSpace)
        {
            InSpaceView.NeedUpdate = true;
            OpenNewUI(InSpaceView);
            CurrentView = InSpaceView;
        }
        else if (MainController.GameState == GameStateEnum.GameOnStation)
        {
            StationOnlyDockView.NeedUpdate = true;
            OpenNewUI(StationOnlyDockView);
            CurrentView = StationOnlyDockView;
        }
    }

    /// <summary>
    /// Initializes the about panel through a cast to AboutVersionUI and shows it on top, without
    /// hiding or replacing CurrentView.
    /// </summary>
    public void NewOnVersion()
    {

        ((AboutVersionUI)AboutVersionView).InitAboutPanel();
        AboutVersionView.SetActive(true);
    }

    /// <summary>
    /// Takes a GameObject, and a GameObject's gameObject property returns itself, so this simply
    /// deactivates it.
    /// </summary>
    internal static void CloseCurrentUI(GameObject currentUI)
    {
      currentUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the view and updates target-pointer visibility, but hides nothing and leaves
    /// CurrentView to the caller.
    /// </summary>
    internal static void OpenNewUI(BaseUIViewLogic newUI)
    {
        newUI.gameObject.SetActive(true);
        SetMarkerVisibility(newUI); 
    }

    /// <summary>
    /// Target pointers are shown only while the in-space view is the one being opened. Opening any
    /// other view hides them. Outside the space and station states the pointers are left untouched.
    /// </summary>
    internal static void SetMarkerVisibility(BaseUIViewLogic newUI)
    {
        if ((MainController.GameState == GameStateEnum.GameOnSpace) || (MainController.GameState == GameStateEnum.GameOnStation))
        {
            if (newUI == InSpaceView)
            {
                TargetPointersController.SetPointersVisible(true);
            }
            else
            {
                TargetPointersController.SetPointersVisible(false);
            }
        }
    }

    /// <summary>
    /// Unity ignores Application.Quit inside the Editor. In a build it ends the application, which
    /// also triggers OnApplicationQuit above.
    /// </summary>
    internal static void Quit()
    {
        Application.Quit();
    }
}
