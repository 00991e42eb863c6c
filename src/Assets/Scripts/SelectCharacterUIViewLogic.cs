/*
 * Runs the character-selection screen, which has three fixed slots. On a NeedUpdate request,
 * Update first shows the version notes once per new client version. It then fills each slot from
 * MainDataModel.CharacterList with the character's name, location, credits, portrait and ship;
 * with no characters at all, it goes straight to the creation view. A slot button calls
 * SelectCharacter. An index past the list opens character creation; otherwise Select stores the
 * choice and raises NewStateIsGame, and the next Update switches the game state and opens the
 * loading view.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class SelectCharacterUIViewLogic : BaseUIViewLogic
{
	/// <summary>
	/// Static so that Select can raise it and Update can act on it in a later frame. It is checked
	/// before NeedUpdate, so a pending switch wins over a refresh in the same frame.
	/// </summary>
	internal static bool NewStateIsGame;

	[SerializeField]
	private Button Character1Button;

	[SerializeField]
	private Button Character2Button;

	[SerializeField]
	private Button Character3Button;

	[SerializeField]
	private Text Character1Text;

	[SerializeField]
	private Text Character2Text;

	[SerializeField]
	private Text Character3Text;

	[SerializeField]
	private Image Character1ShipImage;

	[SerializeField]
	private Image Character2ShipImage;

	[SerializeField]
	private Image Character3ShipImage;

	[SerializeField]
	private Text _versionText;	
	
	[SerializeField]
	private Text _onlineCountText;

	

	/// <summary>
	/// Starts at -1 and holds the index last passed to Select.
	/// </summary>
	internal static int SelectedCharacterNumber = -1;

	/// <summary>
	/// Every missing inspector reference is logged and disables the component, so Update, which
	/// uses all of these references, does not run.
	/// </summary>
	private void OnEnable()
	{
		if (!this.Character1Button)
		{
			Debug.Log("Character1Button is not set.");
			this.enabled = false;
		}
		if (!this.Character2Button)
		{
			Debug.Log("Character2Button is not set.");
			this.enabled = false;
		}
		if (!this.Character3Button)
		{
			Debug.Log("Character3Button is not set.");
			this.enabled = false;
		}
		if (!this.Character1Text)
		{
			Debug.Log("Character1Text is not set.");
			this.enabled = false;
		}
		if (!this.Character2Text)
		{
			Debug.Log("Character2Text is not set.");
			this.enabled = false;
		}
		if (!this.Character3Text)
		{
			Debug.Log("Character3Text is not set.");
			this.enabled = false;
		}
		if (!this.Character1ShipImage)
		{
			Debug.Log("Character1ShipImage is not set.");
			this.enabled = false;
		}
		if (!this.Character2ShipImage)
		{
			Debug.Log("Character2ShipImage is not set.");
			this.enabled = false;
		}
		if (!this.Character3ShipImage)
		{
			Debug.Log("Character3ShipImage is not set.");
			this.enabled = false;
		}
		if (!this._onlineCountText)
		{
			Debug.Log("_onlineCountText is not set.");
			this.enabled = false;
		}
	}

	/// <summary>
	/// Runs once when the object starts, unlike OnEnable, which runs every time the screen is
	/// shown.
	/// </summary>
	private void Start()
	{
        _versionText.text = DataSource.GetCurrentClientVersion;
		MainObjectScript.ResetInstanceObjects();
	}

	private void Update()
	{
		if (NewStateIsGame)
		{
			NewStateIsGame = false;
            // The target state follows where the chosen character is: docked gives GameOnStation,
            // otherwise GameOnSpace.
            MainController.GameState = MainDataModel.CurrentCharacter.InStation ? GameStateEnum.GameOnStation : GameStateEnum.GameOnSpace;
			ViewGlobalController.LoadingView.NeedUpdate = true;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.LoadingView);
		}
		else if (NeedUpdate)
		{
			NeedUpdate = false;
		    // An empty stored version differs from the current one, so the about panel opens on
		    // the first run as well as after an upgrade. Saving the version to the settings file
		    // keeps the panel from opening again for that version.
		    if (string.IsNullOrEmpty(MainController.UserSettings.PrevVersion) || MainController.UserSettings.PrevVersion != DataSource.ClientVersion)
			{
                if (MainController.UserSettings.PrevVersion != DataSource.ClientVersion)
				{
					((AboutVersionUI)ViewGlobalController.AboutVersionView).InitAboutPanel();
					ViewGlobalController.AboutVersionView.SetActive(true);
				}
                MainController.UserSettings.PrevVersion = DataSource.ClientVersion;
			    new FileService().SaveUserSettingsData(MainController.UserSettings);
			}


            // An empty character list skips the slots and opens creation as the first character.
            if (MainDataModel.CharacterList.Count > 0)
			{
                // A filled slot shows the name, a station line when docked, the location in
                // brackets and the wallet; a slot past the list shows the create text instead.
                this.Character1Text.text = MainDataModel.CharacterList.Count > 0 ? MainDataModel.CharacterList[0].Name + (MainDataModel.CharacterList[0].InStation ? "\nНа станции " + TextHelper.GetStationNameByUserLocation(MainDataModel.CharacterList[0].SystemID, MainDataModel.CharacterList[0].InstanceID) : string.Empty) + "\n(" + TextHelper.GetLocationNameBySystemIdAndInstanceId(MainDataModel.CharacterList[0].SystemID, MainDataModel.CharacterList[0].InstanceID) + ")\ncr:" + MainDataModel.CharacterList[0].Wallet : "Создать нового персонажа";
				this.Character1Text.gameObject.SetActive(true);
				LoadCharacterAvatar(0, Character1Button.image);
				this.Character1Button.gameObject.SetActive(true);
                this.Character1ShipImage.gameObject.SetActive(MainDataModel.CharacterList.Count > 0);
                if (MainDataModel.CharacterList.Count > 0)
                    SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, "Ship" + StaticValues.GetViewType(MainDataModel.CharacterList[0].CurrentShip.Type), this.Character1ShipImage);
                this.Character1ShipImage.GetComponentInChildren<Text>().text = MainDataModel.CharacterList.Count > 0 ? MainDataModel.CharacterList[0].CurrentShip.Type : string.Empty;
			
                // The slot after the last character stays visible as the create slot, and the
                // slots beyond it are hidden. With one character, slot 2 shows the create text and
                // portrait while slot 3 is hidden; with two, slot 3 becomes the create slot.
                this.Character2Text.text = MainDataModel.CharacterList.Count > 1 ? MainDataModel.CharacterList[1].Name + (MainDataModel.CharacterList[1].InStation ? "\nНа станции " + TextHelper.GetStationNameByUserLocation(MainDataModel.CharacterList[1].SystemID, MainDataModel.CharacterList[1].InstanceID) : string.Empty) + "\n(" + TextHelper.GetLocationNameBySystemIdAndInstanceId(MainDataModel.CharacterList[1].SystemID, MainDataModel.CharacterList[1].InstanceID) + ")\ncr:" + MainDataModel.CharacterList[1].Wallet : "Создать нового персонажа";
				this.Character2Text.gameObject.SetActive(MainDataModel.CharacterList.Count > 0);
				LoadCharacterAvatar(1, Character2Button.image);
				this.Character2Button.gameObject.SetActive(MainDataModel.CharacterList.Count >= 1);
                this.Character2ShipImage.gameObject.SetActive(MainDataModel.CharacterList.Count > 1);
				if (MainDataModel.CharacterList.Count > 1)
                    SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, "Ship" + StaticValues.GetViewType(MainDataModel.CharacterList[1].CurrentShip.Type), this.Character2ShipImage);
				this.Character2ShipImage.GetComponentInChildren<Text>().text = MainDataModel.CharacterList.Count > 1 ? MainDataModel.CharacterList[1].CurrentShip.Type : string.Empty;

                this.Character3Text.text = MainDataModel.CharacterList.Count > 2 ? MainDataModel.CharacterList[2].Name + (MainDataModel.CharacterList[2].InStation ? "\nНа станции " + TextHelper.GetStationNameByUserLocation(MainDataModel.CharacterList[2].SystemID, MainDataModel.CharacterList[2].InstanceID) : string.Empty) + "\n(" + TextHelper.GetLocationNameBySystemIdAndInstanceId(MainDataModel.CharacterList[2].SystemID, MainDataModel.CharacterList[2].InstanceID) + ")\ncr:" + MainDataModel.CharacterList[2].Wallet : "Создать нового персонажа";
				this.Character3Text.gameObject.SetActive(MainDataModel.CharacterList.Count > 1);
				LoadCharacterAvatar(2, Character3Button.image);
				this.Character3Button.gameObject.SetActive(MainDataModel.CharacterList.Count >= 2);
                this.Character3ShipImage.gameObject.SetActive(MainDataModel.CharacterList.Count > 2);
				if (MainDataModel.CharacterList.Count > 2)
                    SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, "Ship" + StaticValues.GetViewType(MainDataModel.CharacterList[2].CurrentShip.Type), this.Character3ShipImage);
				this.Character3ShipImage.GetComponentInChildren<Text>().text = MainDataModel.CharacterList.Count > 2 ? MainDataModel.CharacterList[2].CurrentShip.Type : string.Empty;
				// A count of -1 is skipped and treated as no count received.
				if (MainDataModel.NewOnlineCount != -1 && MainDataModel.NewOnlineCount.ToString() != _onlineCountText.text)
				{
					this._onlineCountText.text = "Игроков онлайн: " + MainDataModel.NewOnlineCount;
				}
			}
            else
            {
                this.CreateNewCharacter(true);
            }
		}
	}

    /// <summary>
    /// An index past the list gets the "AddNewCharacter" portrait, which marks a create slot.
    /// </summary>
    private void LoadCharacterAvatar(int characterIndex, Image imageBox)
    {
        if (MainDataModel.CharacterList.Count > characterIndex)
        {
            SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, MainDataModel.CharacterList[characterIndex].AvatarId, imageBox);
		}
		else
		{
			SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, "AddNewCharacter", imageBox);
		}
    }

	/// <summary>
	/// isFirstCharacter is passed to the creation view's SetDefaultInit; within this class it is
	/// true only when the list is empty.
	/// </summary>
	private void CreateNewCharacter(bool isFirstCharacter)
	{
		((CreateCharacterUIViewLogic)ViewGlobalController.CreateCharacterView).SetDefaultInit(isFirstCharacter);
		ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.CreateCharacterView);
	}

	/// <summary>
	/// Assumes characterNumber is a valid index, which SelectCharacter checks before calling. The
	/// route stored under the character's name becomes the current route.
	/// </summary>
	private void Select(int characterNumber)
	{
        MainDataModel.CurrentCharacter = MainDataModel.CharacterList[characterNumber];
        NewStateIsGame = true;
		SelectedCharacterNumber = characterNumber;
		MainObjectScript.SelectCharacter(characterNumber);
		MainController.Route = PathFinderHelper.LoadPathFromSettings(MainDataModel.CharacterList[characterNumber].Name);
	}

	 public void OpenSettings()
	 {
         MainController.GameState = GameStateEnum.SettingsFromSelectCharacterMenu;
         ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SettingsView);
	 }

	/// <summary>
	/// Numbers are zero-based slot indices: with two characters, 0 and 1 select, and 2 opens
	/// creation of another character.
	/// </summary>
	public void SelectCharacter(int characterNumber)
	{
	    if (characterNumber >= MainDataModel.CharacterList.Count)
	    {
            this.CreateNewCharacter(false);
		}
		else
		{
			this.Select(characterNumber);
		}
	}

	public void Quit()
	{
		MainObjectScript.Exit();
	}
}
