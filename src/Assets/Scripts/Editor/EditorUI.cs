using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class EditorUI : BaseUIViewLogic
{
    [SerializeField]
    private GameObject _menuUI;

    [SerializeField]
    private GameObject _shipEditorMenuUI;

    [SerializeField]
    private GameObject _shipEditorUI;

    [SerializeField]
    private GameObject _shipCargoEditorUI;

    [SerializeField]
    private EventSystem _eventSystem;

    [SerializeField]
    private GameObject _mapEditorUI;

    [SerializeField]
    private GameObject _systemView;

    [SerializeField]
    private Button _updateButton;

    [SerializeField]
    private Button _deleteButton;

    [SerializeField]
    private Button _addButton;

    [SerializeField]
    private GameObject _systemPrefab;

    [SerializeField]
    private GameObject _systemsMapObjects;

    [SerializeField]
    private InputField _systemNameTextField;

    [SerializeField]
    private Dropdown _systemTypeDropdown;

    [SerializeField]
    private Dropdown _instanceTypeDropdown;

    [SerializeField]
    private Dropdown _corporationDropdown;

    [SerializeField]
    private Text _instanceCountLabel;

    [SerializeField]
    private EquipmentTab _equipmentUI;

    [SerializeField]
    private InputField _botShipNameInputField;

    internal static Ship ShipForEditor = new Ship() { UserShipEquipment = new List<ShipEquipment>(), Cargo = new List<Cargo>() };
    private List<string> _instanceTypes = new List<string>() { "asteroidbelt", "combat", "combat2", "planet1", "planet2", "planet3", "star1", "star2" };

    private List<string> _corporations = new List<string>() { "Republic", "Federation" };

    private bool _isAddNewSystem = false;

    private EditorState _state;

    private int _planetCount;

    private int _asteroidBeltCount;

    private int _signalCount;

    private StarSystem _currentSelectedSystem;

    private List<Instance> _currentSystemLocations;

    private Vector2 _currentSelectedSystemPosition = new Vector2(0, 0);

    private List<StarSystem> _newStarSystems = new List<StarSystem>();

    private FileService mapStorageHelper = new FileService();

    private string _systemTemplate = @"
                #region System ID = {0}
                new StarSystem
                {{
                    SystemsID = {0},
                    Name = ""{1}"",
                    Type = StarType.{2}.ToString(),
                    X = {3},
                    Y = {4},
                    Instance = new List<Instance>()
                    {{{5}
                    }}
                }},
                #endregion
";

    private string _instanceTemplate = @"
                 		#region Instance ID = {0}
                   		new Instance
                   		{{
                       		InstanceID = {0},
                       		SystemsID = {1},
                       		InstanceName = ""{2}"",
                       		X = {3},
                       		Y = {4},
                       		InstanceType = Data.GetInstanceType(""{5}""),
                       		Station = {6}
                   		}},
                   		#endregion";

    private string _shipBotTemplate = @"
			#region Bot Ship {0} ({1})
			new Ship
			{{
				CharacterName = ""Bot"",
				Name = ""{0}"",
				Type = ""{1}"",
				#region Установленное оборудование
				UserShipEquipment = new List<ShipEquipment>
				{{{2}
				}},
				#endregion
				#region Содержимое трюма
				Cargo = new List<Cargo>
				{{{3}
				}},
				#endregion
			}},
			#endregion
";

    private string _shipEquipmentTemplate = @"
					new ShipEquipment
					{{
						ItemName = ""{0}""
					}},";

    private string _cargoTemplate = @"
					new Cargo
					{{
						ItemName = ""{0}"",
						Count = {1}
					}},";

    private void OnEnable()
    {
        if (_menuUI == null)
        {
            Debug.Log("_menuUI is not set.");
            this.enabled = false;
        }

        if (_shipEditorUI == null)
        {
            Debug.Log("_shipEditorUI is not set.");
            this.enabled = false;
        }

        if (_eventSystem == null)
        {
            Debug.Log("_eventSystem is not set.");
            this.enabled = false;
        }

        if (_mapEditorUI == null)
        {
            Debug.Log("_mapEditorUI is not set.");
            this.enabled = false;
        }

        if (_systemView == null)
        {
            Debug.Log("_systemView is not set.");
            this.enabled = false;
        }

        if (_updateButton == null)
        {
            Debug.Log("_updateButton is not set.");
            this.enabled = false;
        }

        if (_deleteButton == null)
        {
            Debug.Log("_deleteButton is not set.");
            this.enabled = false;
        }

        if (_addButton == null)
        {
            Debug.Log("_addButton is not set.");
            this.enabled = false;
        }
    }

    private void Start()
    {
        NeedUpdate = true;

        var systemTypeDropdownOptions = new List<Dropdown.OptionData>();
        for (int i = 0; i <= (int)StarType.M8; i++)
        {
            systemTypeDropdownOptions.Add(new Dropdown.OptionData
            {
                text = ((StarType)i).ToString()
            });
        }
        _systemTypeDropdown.options = systemTypeDropdownOptions;

        systemTypeDropdownOptions = new List<Dropdown.OptionData>();
        foreach (var instanceType in _instanceTypes)
        {
            systemTypeDropdownOptions.Add(new Dropdown.OptionData
            {
                text = instanceType
            });
        }
        _instanceTypeDropdown.options = systemTypeDropdownOptions;

        systemTypeDropdownOptions = new List<Dropdown.OptionData>();
        foreach (var corp in _corporations)
        {
            systemTypeDropdownOptions.Add(new Dropdown.OptionData
            {
                text = corp
            });
        }
        _corporationDropdown.options = systemTypeDropdownOptions;
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            HideAllEditors();
            switch (_state)
            {
                case EditorState.MapEditor:
                    {
                        _mapEditorUI.SetActive(true);
                        MainController.MapState = MapStateEnum.SystemsMap;

                        MapEditorUpdate();
                        break;
                    }
                case EditorState.ShipEditorMenu:
                    _shipEditorMenuUI.SetActive(true);
                    break;
                case EditorState.ShipEditor:
                    _shipEditorUI.SetActive(true);
                    _equipmentUI.SetActive(true);
                    break;
                case EditorState.ShipCargoEditor:
                    _shipCargoEditorUI.SetActive(true);
                    break;                
                default:
                    _menuUI.SetActive(true);
                    break;
            }
        }

        if (_state == EditorState.MapEditor && MainController.MapState == MapStateEnum.SystemsMap)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0) && !MainController.AlertViewState)
            {
                Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D hitCollider = Physics2D.OverlapPoint(position);

                if (!_eventSystem.IsPointerOverGameObject() && hitCollider)
                {
                    if (hitCollider.gameObject.tag == "MapSystem")
                    {
                        var newSystem = _newStarSystems.FirstOrDefault(i => i.X == hitCollider.transform.position.x && i.Y == hitCollider.transform.position.y);
                        if (newSystem == null)
                        {
                            _currentSelectedSystemPosition = hitCollider.transform.position;
                            MainController.AlertList.Add(new AlertData
                            {
                                Title = "Система уже есть.",
                                Text = string.Format("Вы выбрали систему в координатах {0}. Система уже есть на карте. Редактирование закрыто.", position)
                            });
                        }
                        else
                        {
                            _currentSelectedSystemPosition = hitCollider.transform.position;

                            MainController.AlertList.Add(new AlertData
                            {
                                AlertType = AlertType.AlertYesNo,
                                Title = "Редактировать?",
                                Text = string.Format("Открыть для редактирования систему в координатах {0}?", position)
                            });

                            AlertUI.ResultValue = "Editor:Map:EditSystem?";
                        }

                        _systemView.SetActive(false);
                    }
                }
                else if(!_eventSystem.IsPointerOverGameObject() && !hitCollider)
                {
                    AlertUI.ResultValue = "Editor:Map:AddNewSystem?";
                    _currentSelectedSystemPosition = new Vector2(position.x, position.y);
                    MainController.AlertList.Add(new AlertData
                    {
                        AlertType = AlertType.AlertYesNo,
                        Title = "Добавить?",
                        Text = string.Format("Добавить новую систему в координаты {0}?", position)
                    });
                    _systemView.SetActive(false);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(AlertUI.ResultValue))
                {
                    if (AlertUI.ResultValue.Contains("Yes"))
                    {
                        if (AlertUI.ResultValue.Contains("Editor:Map:AddNewSystem?"))
                        {
                            AlertUI.ResultValue = string.Empty;

                            _isAddNewSystem = true;
                            _addButton.gameObject.SetActive(true);
                            _updateButton.gameObject.SetActive(false);
                            _deleteButton.gameObject.SetActive(false);
                            _systemView.SetActive(true);

                            _currentSystemLocations = new List<Instance>()
                            {
                                new Instance()
                                {
                                    InstanceID = 1,
                                    SystemsID = MainDataModel.StarSystems.Concat(_newStarSystems).Max(s => s.SystemsID) + 1,
                                    StartX = 0,
                                    StartY = 0
                                }
                            };

                            _planetCount = 0;
                            _asteroidBeltCount = 0;
                            _signalCount = 0;
                            _instanceCountLabel.text = "Кол-во инстансов: " + _currentSystemLocations.Count;
                            _state = EditorState.MapEditorSystemView;
                        }
                        else if (AlertUI.ResultValue.Contains("Editor:Map:EditSystem?"))
                        {
                            AlertUI.ResultValue = string.Empty;

                            _isAddNewSystem = false;
                            _addButton.gameObject.SetActive(false);
                            _updateButton.gameObject.SetActive(true);
                            _deleteButton.gameObject.SetActive(true);
                            _systemView.SetActive(true);

                            _currentSelectedSystem = _newStarSystems.FirstOrDefault(i => i.X == _currentSelectedSystemPosition.x && i.Y == _currentSelectedSystemPosition.y);
                            _currentSystemLocations = _currentSelectedSystem.Instance.ToList();
                            _instanceCountLabel.text = "Кол-во инстансов: " + _currentSystemLocations.Count;
                            _planetCount = _currentSystemLocations.Count(i => i.InstanceName.StartsWith(_currentSelectedSystem.Name + "-"));
                            _asteroidBeltCount = _currentSystemLocations.Count(i => i.InstanceName.StartsWith("Belt-"));
                            _signalCount = _currentSystemLocations.Count(i => i.InstanceName.StartsWith("Signal-"));
                            _systemNameTextField.text = _currentSelectedSystem.Name;
                            _systemTypeDropdown.value = _systemTypeDropdown.options.FindIndex(i => i.text == _currentSelectedSystem.Type);

                            _state = EditorState.MapEditorSystemView;
                        }
                    }
                    else if (AlertUI.ResultValue.Contains("No"))
                    {
                        AlertUI.ResultValue = string.Empty;
                    }
                }
            }
        }
    }

    public void SetNewState(string newStateText)
    {
        _state = (EditorState)Enum.Parse(typeof(EditorState), newStateText, true);
        NeedUpdate = true;
    }

    public void AddOrUpdateSystem(bool add)
    {
        if (add)
        {
            _currentSystemLocations[0].InstanceName = _systemNameTextField.text;

            _newStarSystems.Add(new StarSystem
            {
                SystemsID = MainDataModel.StarSystems.Concat(_newStarSystems).Max(s => s.SystemsID) + 1,
                Name = _systemNameTextField.text,
                X = _currentSelectedSystemPosition.x,
                Y = _currentSelectedSystemPosition.y,

                Instance = _currentSystemLocations,
                Type = _systemTypeDropdown.options[_systemTypeDropdown.value].text
            });

            var systemObject = Instantiate(_systemPrefab);
            systemObject.transform.parent = _systemsMapObjects.transform;
            systemObject.name = "NewSystem";
            systemObject.transform.position = new Vector3((float)_newStarSystems[_newStarSystems.Count - 1].X, (float)_newStarSystems[_newStarSystems.Count - 1].Y, 10.0f);
            systemObject.GetComponent<MapObjectLogic>()._nameText.text = _newStarSystems[_newStarSystems.Count - 1].Name;
            MainObjectScript.SystemsMapObjectList.Add(systemObject);
        }
        else
        {
            if (_currentSelectedSystem != null)
            {
                _currentSelectedSystem.Instance = _currentSystemLocations;
                _currentSelectedSystem.Name = _systemNameTextField.text;
            }
        }

        _state = EditorState.MapEditor;
        _systemView.SetActive(false);
    }

    public void DeleteSystem()
    {
        _currentSelectedSystem = _newStarSystems.FirstOrDefault(i => i.X == _currentSelectedSystemPosition.x && i.Y == _currentSelectedSystemPosition.y);

        if (_currentSelectedSystem != null)
        {
            _newStarSystems.Remove(_currentSelectedSystem);
            _currentSelectedSystem = null;
        }

        _currentSystemLocations = new List<Instance>();
        _state = EditorState.MapEditor;
        _systemView.SetActive(false);
        NeedUpdate = true;
    }

    public void AddLocation()
    {
        var currentCount = _currentSystemLocations.Count + 1;
        var currentPosition = GetPosition(currentCount);
        var x = currentPosition.x;
        var y = currentPosition.y;
        var instanceType = _instanceTypeDropdown.options[_instanceTypeDropdown.value].text;
        var instanceName = GetInstanceName(instanceType);

        _currentSystemLocations.Add(new Instance
        {
            InstanceID = currentCount,
            SystemsID = _isAddNewSystem ? MainDataModel.StarSystems.Concat(_newStarSystems).Max(s => s.SystemsID) + 1 : _currentSelectedSystem.SystemsID,
            InstanceName = instanceName,
            StartX = x,
            StartY = y
        });

        Debug.Log("экспорт станций сделать.");

        _instanceCountLabel.text = "Кол-во инстансов: " + _currentSystemLocations.Count;
    }
    public void AllSystemToOneFile()
    {
        var code = string.Empty;
        foreach (var system in MainDataModel.StarSystems)
        {
            code += this.SystemToText(system);
        }

        foreach (var system in _newStarSystems)
        {
            code += SystemToText(system);
        }

        File.WriteAllText(Path.Combine(Application.persistentDataPath, "AllSystemsCode.cs"), code);
    }

    public void NewSaveToFile()
    {        
        foreach (var system in _newStarSystems)
        {
            string code = string.Empty;
            code = SystemToText(system);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "newSystemsCode" + system.SystemsID + ".cs"), code);
        }
    }

    public void OldSaveToFile()
    {
        var code = string.Empty;
        foreach (var system in MainDataModel.StarSystems)
        {
            code += this.SystemToText(system);
        }

        File.WriteAllText(Path.Combine(Application.persistentDataPath, "OldSystemsCode.cs"), code);
    }

    public void SaveShipEquipment()
    {
        var botName = _botShipNameInputField.text;

        if (String.IsNullOrEmpty(_botShipNameInputField.text))
        {
            Debug.LogError("Need bot name.");
            return;
        }

        ShipForEditor.Name = _botShipNameInputField.text;
        ShipForEditor.Type = _equipmentUI._blueprintsShip.ShipType;
        ShipForEditor.UserShipEquipment = _equipmentUI._blueprintsShip.UserShipEquipment;

        string cargo = string.Empty;
        foreach (var cargoItem in ShipForEditor.Cargo)
        {
            cargo += string.Format(this._cargoTemplate, cargoItem.ItemName, cargoItem.Count);
        }

        string userShipEquipment = string.Empty;
        foreach (var equipment in ShipForEditor.UserShipEquipment)
        {
            userShipEquipment += string.Format(this._shipEquipmentTemplate, equipment.Item.Name);
        }

        File.WriteAllText(Path.Combine(Application.persistentDataPath, "ShipBot_" + botName + ".cs"), string.Format(this._shipBotTemplate, ShipForEditor.Name, ShipForEditor.Type, userShipEquipment, cargo));
    }

    private void MapEditorUpdate()
    {
        while (MainObjectScript.SystemsMapObjectList.Count > 0)
        {
            Destroy(MainObjectScript.SystemsMapObjectList[0]);
            MainObjectScript.SystemsMapObjectList.Remove(MainObjectScript.SystemsMapObjectList[0]);
        }

        MainObjectScript.SystemsMapObjectList = new List<GameObject>();
        for (int i = 0; i < MainDataModel.StarSystems.Count; i++)
        {
            var systemObject = Instantiate(_systemPrefab);
            systemObject.transform.parent = _systemsMapObjects.transform;
            systemObject.name = "System" + MainDataModel.StarSystems[i].SystemsID;
            systemObject.transform.position = new Vector3((float)MainDataModel.StarSystems[i].X, (float)MainDataModel.StarSystems[i].Y, 10.0f);
            systemObject.GetComponent<MapObjectLogic>()._nameText.text = MainDataModel.StarSystems[i].Name;
            MainObjectScript.SystemsMapObjectList.Add(systemObject);
        }

        for (int i = 0; i < _newStarSystems.Count; i++)
        {
            var systemObject = Instantiate(_systemPrefab);
            systemObject.transform.parent = _systemsMapObjects.transform;
            systemObject.name = "NewSystem";
            systemObject.transform.position = new Vector3((float)_newStarSystems[i].X, (float)_newStarSystems[i].Y, 10.0f);
            systemObject.GetComponent<MapObjectLogic>()._nameText.text = _newStarSystems[i].Name;
            MainObjectScript.SystemsMapObjectList.Add(systemObject);
        }
    }

    private void HideAllEditors()
    {
        _menuUI.SetActive(false);

        _mapEditorUI.SetActive(false);
        MainController.MapState = MapStateEnum.Empty;

        _shipEditorMenuUI.SetActive(false);
        _shipEditorUI.SetActive(false);
        _equipmentUI.SetActive(false);

        _shipCargoEditorUI.SetActive(false);
    }

    private Vector2 GetPosition(int orbitIndex)
    {
        switch (orbitIndex)
        {
            case 1: //planet 1
                {
                    return new Vector2(0.0f, 0.0f);
                }
            case 2: //planet 2
                {
                    return new Vector2(1.17f, 0.16f);
                }
            case 3: //planet 3
                {
                    return new Vector2(2.26f, 0.63f);
                }
            case 4: //planet 4
                {
                    return new Vector2(2.97f, 1.13f);
                }
        }

        return new Vector2(1, 1);
    }

    private string GetInstanceName(string instanceType)
    {
        if (instanceType.Contains("planet"))
        {
            ++_planetCount;
            return (_isAddNewSystem ? _systemNameTextField.text : _currentSelectedSystem.Name) + "-" + _planetCount;
        }

        if (instanceType.Contains("asteroidbelt"))
        {
            ++_asteroidBeltCount;
            return "Belt-" + _asteroidBeltCount;
        }

        if (instanceType.Contains("combat"))
        {
            ++_signalCount;
            return "Signal-" + _signalCount;
        }

        return "Unknown Signal";
    }

    private string SystemToText(StarSystem starSystem)
    {
        var systemText = string.Empty;
        string instancesText = string.Empty;

        if (string.IsNullOrEmpty(starSystem.Type))
        {
            starSystem.Type = StarType.F5.ToString();
        }

        if (starSystem.Instance == null || starSystem.Instance.Count == 0)
        {
            if (!MainDataModel.StarSystems.Contains(starSystem))
            {
                Debug.LogError("Нет инстов в системе " + starSystem.SystemsID);
                return string.Empty;
            }

            starSystem.Instance = mapStorageHelper.LoadInstanceData(starSystem.SystemsID);
        }

        foreach (var instance in starSystem.Instance)
        {
            string station = "null";

            Debug.Log("Station need add");

            try
            {
                instancesText += string.Format(_instanceTemplate, instance.InstanceID, instance.SystemsID, instance.InstanceName, instance.StartX, instance.StartY, instance.InstanceName, station);
            }
            catch (Exception e)
            {
                Debug.LogError("inst format error: " + e);
            }
        }

        systemText = string.Format(_systemTemplate, starSystem.SystemsID, starSystem.Name, starSystem.Type, starSystem.X, starSystem.Y, instancesText);

        return systemText;
    }
}
