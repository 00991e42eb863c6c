/*
 * Builds the production screen in one of two modes set by _isAllUserProduction: every running
 * production of the player, or the lines of one type at the current station. InitStationLines
 * reads the station's line types, labels the type buttons, and shows the line panel only once a
 * type is chosen by SelectLineType or by the CurrentSelectedScheme setter. InitUserProduction
 * shows the panel when any production exists. Both rebuild rows through ClearUI and UpdateUI,
 * which need the form size captured in InitTab. A station row click opens the count panel; in
 * player mode, Update refreshes row progress each second.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using SqlAdapter;

using UnityEngine;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Управляет состояниями для открытия вкладки Производство.
/// </summary>
internal class ProductionTab : TabUI
{
    #region Fields

    /// <summary>
    /// Линия производства, выбранная для самого нового производства.
    /// </summary>
    private int _selectedLineForProduction = -1;

    /// <summary>
    /// Префаб для подставки заполнения линии производства.
    /// </summary>
    [SerializeField]
    private GameObject _linePrefab;

    /// <summary>
    /// Форма линий.
    /// </summary>
    [SerializeField]
    private GameObject _lineForm;

    /// <summary>
    /// Скролл формы линий.
    /// </summary>
    [SerializeField]
    private Scrollbar _lineFormScroll;

    /// <summary>
    /// Форма для просмотра линий (показывается, если есть свободные линии) или надписи об отсутствии линий (не показывается на станции).
    /// </summary>
    [SerializeField]
    private GameObject _linePanel;

    /// <summary>
    /// Форма для выбора типов линий - показывается, если линий нет.
    /// </summary>
    [SerializeField]
    private GameObject _selectPanel;

    /// <summary>
    /// Коллекция кнопок выбора типа линии.
    /// </summary>
    [SerializeField]
    private List<Button> _selectLineTypeButtons;

    /// <summary>
    /// Надпись, показываемая, если на станции нет ни одной подходящей линии.
    /// </summary>
    [SerializeField]
    private Text _withoutLinesText;

    /// <summary>
    /// Кнопка сброса типа и схемы для перевыбора.
    /// </summary>
    [SerializeField]
    private Button _resetButton;

    /// <summary>
    /// Кнопка выбора схемы
    /// </summary>
    [SerializeField]
    private Button _selectSchemeButton;

    /// <summary>
    /// UI элемент выбранной схемы со всеми параметрами (если схема выбрана).
    /// </summary>
    [SerializeField]
    private GameObject _currentSelectedSchemeItemUI;

    /// <summary>
    /// Элементы UI заполнения линии производства.
    /// </summary>
    private List<GameObject> _lineUIList = new List<GameObject>();

    /// <summary>
    /// Форма.
    /// </summary>
    private RectTransform _lineFormRect;

    /// <summary>
    /// Контролер обновления таймеров.
    /// </summary>
    private float nextTime;

    /// <summary>
    /// Пауза одного цикла.
    /// </summary>
    private float pauseTime = 1F;

    /// <summary>
    /// Стартовый размер формы.
    /// </summary>
    private float _lineFormStartHeight;

    /// <summary>
    /// Выбранная схема.
    /// </summary>
    private ProductionScheme _currentSelectedScheme;

    /// <summary>
    /// Выбранный тип линии.
    /// </summary>
    private ProductionLineType _currentSelectedLineType;

    /// <summary>
    /// Последний выбранный индекс станции по одиночным линиям.
    /// </summary>
    private int _lastSystemId = -1;

    /// <summary>
    /// Paired with _lastSystemId; both are set from the station in SelectPanelUpdate and reset to
    /// -1 by ResetButtonClick.
    /// </summary>
    private int _lastInstanceId = -1;

    /// <summary>
    /// Настройки показа панели при одиночном выборе линии - для выбора линии или выбора из типов линий на станции.
    /// </summary>
    private bool IsSelectingLineTypeMode = true;

    /// <summary>
    /// Типы линий на станции с выборкой по классам.
    /// </summary>
    private List<ProductionLineType> _lineTypes = new List<ProductionLineType>();

    /// <summary>
    /// Режим - Список всех линий по игроку или текущий управлятор.
    /// </summary>
    [SerializeField]
    private bool _isAllUserProduction;

    #endregion

    #region Members

    /// <summary>
    /// Выбранная схема.
    /// </summary>
    internal ProductionScheme CurrentSelectedScheme
    {
        get
        {
            return this._currentSelectedScheme;
        }

        set
        {
            // The item view is rebuilt only when the scheme actually changes. The select button,
            // line type and reset button below are refreshed on every assignment.
            if (this._currentSelectedScheme != value)
            {
                this._currentSelectedScheme = value;

                if (this._currentSelectedSchemeItemUI != null)
                {
                    if (this._currentSelectedScheme != null)
                    {
                        // The scheme's result item from static data supplies the name, icon and
                        // equipment size shown in the selected scheme view.
                        var itemForScheme = StaticValues.GetItemFromStaticData(
                            this._currentSelectedScheme.ProductionResultName);

                        var itemButton = this._currentSelectedSchemeItemUI.GetComponentInChildren<Button>();
                        var itemUI = this._currentSelectedSchemeItemUI.GetComponent<ItemUI>();

                        itemUI.StartInit();

                        itemUI.CountBackground.gameObject.SetActive(false);
                        itemUI.CountText.gameObject.SetActive(false);

                        // The level text is shown only for items that have equipment data, and is
                        // filled with its Size.
                        itemUI.EquipmentLevelText.gameObject.SetActive(itemForScheme.ItemEquipment != null);
                        if (itemForScheme.ItemEquipment != null)
                        {
                            itemUI.EquipmentLevelText.text = itemForScheme.ItemEquipment.Size.ToString();
                        }

                        itemButton.GetComponentInChildren<Text>().text = itemForScheme.Name;

                        SpriteHelper.SetItemIconForItem(itemForScheme.Group, itemForScheme.Name, itemButton.image);
                    }

                    // Assigning null hides the view without clearing its contents.
                    this._currentSelectedSchemeItemUI.gameObject.SetActive(this._currentSelectedScheme != null);
                }
            }

            if (this._selectSchemeButton != null)
            {
                this._selectSchemeButton.gameObject.SetActive(this._currentSelectedScheme == null);
            }

            // A scheme forces its own line type, but assigning null leaves the previous line type
            // in place. For that reason ResetButtonClick clears the type itself before clearing
            // the scheme.
            if (this._currentSelectedScheme != null)
            {
                this._currentSelectedLineType = this._currentSelectedScheme.LineType;
            }

            // Reset is visible whenever some line type is set, whether it came from a button or
            // from a scheme.
            this._resetButton.gameObject.SetActive(this._currentSelectedLineType != ProductionLineType.Empty);
        }
    }

    /// <summary>
    /// Текущий выбранный тип линии.
    /// </summary>
    internal ProductionLineType CurrentSelectedLineType
    {
        get
        {
            return this._currentSelectedLineType;
        }
    }

    /// <summary>
    /// Режим - Список всех линий по игроку или текущий управлятор.
    /// </summary>
    internal bool IsAllUserProduction
    {
        get
        {
            return this._isAllUserProduction;
        }

        set
        {
            this._isAllUserProduction = value;
        }
    }

    /// <summary>
    /// Тип UI вкладки.
    /// </summary>
    public override FastUIType TabType
    {
        get
        {
            return FastUIType.Empty;
        }
    }

    #endregion

    /// <summary>
    /// Вкладка заблокирована для показа?
    /// </summary>
    public override bool IsDisabled
    {
        get
        {
            return MainController.GameState == GameStateEnum.GameOnSpace;
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        base.InitTab(tabTitleButton);

        this.NeedUpdate = true;

        // The form's starting height is captured once here. UpdateUI compares against it and falls
        // back to it, so InitTab must run before any lines are built.
        this._lineFormRect = this._lineForm.GetComponent<RectTransform>();
        this._lineFormStartHeight = this._lineFormRect.sizeDelta.y;

        this.UpdateTab();
    }

    public override void UpdateTab()
    {
        if (this.NeedUpdate)
        {
            this.NeedUpdate = false;
        }
    }

    public void ResetButtonClick()
    {
        // The line type is cleared before the scheme, so the setter, which reads the type, hides
        // the reset button. The station ids are then dropped and the station lines are rebuilt.
        this._currentSelectedLineType = ProductionLineType.Empty;
        this.CurrentSelectedScheme = null;

        this._lastSystemId = -1;
        this._lastInstanceId = -1;

        this.InitStationLines();
    }

    public void SelectLineType(int buttonIndex)
    {
        // Button indexes map to _lineTypes in the order SelectPanelUpdate labeled them; an index
        // past the end only logs an error.
        if (buttonIndex < this._lineTypes.Count)
        {
            this._currentSelectedLineType = this._lineTypes[buttonIndex];
            // Also asks the parent production and schemes view to refresh before the lines are
            // rebuilt.
            ViewGlobalController.ProductionAndSchemesView.NeedUpdate = true;
            this.InitStationLines();
        }
        else
        {
            Debug.LogError("Ошибка обнаружения типа линии.");
        }
    }

    /// <summary>
    /// Инициализация формы производства как показ всех производственных линий игрока.
    /// </summary>
    internal void InitUserProduction()
    {
        // The line panel is shown when the player has any production, otherwise the select panel;
        // rows are rebuilt only when the line panel is active.
        if (MainDataModel.UserCurrentProduction.Any())
        {
            this._linePanel.SetActive(true);
            this._selectPanel.SetActive(false);
        }
        else
        {
            this._linePanel.SetActive(false);
            this._selectPanel.SetActive(true);
        }

        if (this._linePanel.activeSelf)
        {
            this.ClearUI();
            this.UpdateUI();
        }
    }

    /// <summary>
    /// Инициализация формы производства станции.
    /// </summary>
    internal void InitStationLines()
    {
        // Refreshes _lineTypes first, because both the message text below and the type buttons
        // depend on it.
        this.SelectPanelUpdate();

        var isLineExists = this._lineTypes.Any();

        // The line panel needs a chosen type. Without one, the message says whether the station
        // has any line types at all.
        if (this._currentSelectedLineType != ProductionLineType.Empty)
        {
            this._linePanel.SetActive(true);
            this._selectPanel.SetActive(false);
        }
        else
        {
            this._withoutLinesText.text = isLineExists
                                              ? "Для просмотра линий сначала нужно выбрать тип линии или схему (тогда тип линии будет выбран по типу схемы)."
                                              : "На данной станции не найдено ни одной производственной линии.";

            this._linePanel.SetActive(false);
            this._selectPanel.SetActive(true);
        }

        this._resetButton.gameObject.SetActive(this._currentSelectedLineType != ProductionLineType.Empty);

        if (this._linePanel.activeSelf)
        {
            this.ClearUI();
            this.UpdateUI();
        }
    }

    /// <summary>
    /// Открытие вкладки выбора схем.
    /// </summary>
    public void SelectScheme()
    {
        // Hides the select button and switches from the current view to CharacterTabView.
        this._selectSchemeButton.gameObject.SetActive(false);

        ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.CharacterTabView);
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    private void Update()
    {
        // Throttles the refresh to once per pauseTime seconds, 1 by default, instead of every
        // frame.
        if (Time.time > this.nextTime)
        {
            this.nextTime = Time.time + this.pauseTime;

            // Only player mode refreshes here. Each row is matched to its production by the Id
            // string that UpdateUI stored in the row's name, and a row with no match is skipped
            // inside SetTextForProductionSkill.
            if (this.IsAllUserProduction && this._lineUIList.Any() && MainDataModel.UserCurrentProduction.Any())
            {
                for (int i = 0; i < this._lineUIList.Count; i++)
                {
                    this.SetTextForProductionSkill(MainDataModel.UserCurrentProduction.FirstOrDefault(p => p.Id.ToString() == this._lineUIList[i].name), this._lineUIList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Обновляет список линий.
    /// </summary>
    private void SelectPanelUpdate()
    {
        // Finds the station whose system and instance ids match the character's current position.
        var station = MainDataModel.Stations.FirstOrDefault(s => s.SystemsID == MainDataModel.CurrentCharacter.SystemID
                                                                 && s.InstanceID == MainDataModel.CurrentCharacter.InstanceID);

        this._lastSystemId = station.SystemsID;
        this._lastInstanceId = station.InstanceID;

        // Holds one entry per line returned by SchemeHelper, with no de-duplication, in the
        // helper's order.
        this._lineTypes = SchemeHelper.GetAllProductionLineByStation(station).Select(l => l.LineType).ToList();

        // Buttons are relabeled only while no scheme is chosen. With three buttons and two line
        // types, for example, buttons 0 and 1 get names and button 2 is hidden.
        if (this._currentSelectedScheme == null && this._selectLineTypeButtons != null)
        {
            for (int i = 0; i < this._selectLineTypeButtons.Count; i++)
            {
                bool isExists = this._lineTypes.Count > i;

                this._selectLineTypeButtons[i].gameObject.SetActive(isExists);

                if (isExists)
                {
                    this._selectLineTypeButtons[i].GetComponentInChildren<Text>().text = TextHelper.GetProductionLineName(this._lineTypes[i]);
                }
            }
        }
    }

    /// <summary>
    /// Очистка элементов формы.
    /// </summary>
    private void ClearUI()
    {
        // Destroys every row object and removes it from the front of the list until the list is
        // empty.
        while (this._lineUIList.Count > 0)
        {
            Destroy(this._lineUIList[0]);

            this._lineUIList.Remove(this._lineUIList[0]);
        }
    }

    /// <summary>
    /// Формирование полей линий.
    /// </summary>
    private void UpdateUI()
    {
        // Each row takes 100 units of height. With a start height of 350 and five rows, 500
        // exceeds 350, so the form grows to 500 and the scrollbar value is set to 1. Otherwise the
        // start height is restored and the form is moved back to the origin.
        if ((this.IsAllUserProduction ? MainDataModel.UserCurrentProduction.Count : MainDataModel.CurrentStationSelectedLinesByType.LineCount) * 100 > this._lineFormStartHeight)
        {
            //// Для линий размером больше стандартной:
            this._lineFormRect.sizeDelta = new Vector2(this._lineFormRect.sizeDelta.x, (this.IsAllUserProduction ? MainDataModel.UserCurrentProduction.Count : MainDataModel.CurrentStationSelectedLinesByType.LineCount) * 100);
            this._lineFormScroll.value = 1F;
        }
        else
        {
            this._lineFormRect.sizeDelta = new Vector2(this._lineFormRect.sizeDelta.x, this._lineFormStartHeight);
            this._lineForm.transform.localPosition = Vector2.zero;
        }

        // The row count is the player's production count in player mode, or the station's line
        // count for the selected type otherwise.
        for (int k = 0;
             k < (this.IsAllUserProduction ? MainDataModel.UserCurrentProduction.Count : MainDataModel.CurrentStationSelectedLinesByType.LineCount);
             k++)
        {
            var lineObject = Instantiate<GameObject>(this._linePrefab);

            lineObject.transform.SetParent(this._lineForm.transform, true);

            // Player rows are named by production Id so Update can find them later; station rows
            // are named by their position.
            lineObject.name = this.IsAllUserProduction ? MainDataModel.UserCurrentProduction[k].Id.ToString() : k.ToString();

            // The first row is placed at half the form height minus 50, and each next row 100
            // below the previous one. With height 500 the rows land at y 200, 100, 0, -100 and
            // -200.
            lineObject.transform.localPosition = new Vector2(-9, k > 0 ? this._lineUIList[k - 1].transform.localPosition.y - 100 : -50 + this._lineFormRect.sizeDelta.y / 2);

            this._lineUIList.Add(lineObject);

            var lineButton = lineObject.GetComponentInChildren<Button>();
            var productionLineUI = lineObject.GetComponent<ProductionLineUI>();

            if (this.IsAllUserProduction)
            {
                // Player rows get their text and progress at once, plus the icon of the result
                // item, but no click handler.
                this.SetTextForProductionSkill(MainDataModel.UserCurrentProduction[k], lineObject);

                var item = SqlAdapter.StaticValues.GetItemFromStaticData(MainDataModel.UserCurrentProduction[k].ResultItem);
                SpriteHelper.SetItemIconForItem(item.Group, item.Name, lineButton.image);
            }
            else
            {
                // DateTime.MinValue in the end time list marks a free line; any other value is
                // shown as the release time.
                lineButton.GetComponentInChildren<Text>().text = MainDataModel.CurrentStationSelectedLinesByType.ProductionEndDateTimeList[k] == DateTime.MinValue
                                                                                        ? "Линия свободна" : "Линия будет освобождена: " + MainDataModel.CurrentStationSelectedLinesByType.ProductionEndDateTimeList[k];

                SpriteHelper.SetItemIconForItem(SqlAdapter.ItemGroupEnum.Schemes, "Scheme", lineButton.image);

                // Copies k so each listener keeps its own row index instead of sharing the loop
                // variable.
                int index = k;
                lineButton.onClick.AddListener(() => { this.LineClick(index); });
            }
        }
    }

    /// <summary>
    /// Установка надписи.
    /// </summary>
    /// <param name="productionLine">Строка производства.</param>
    /// <param name="productionLineUIItem">Объект линии производства.</param>
    private void SetTextForProductionSkill(CurrentProduction productionLine, GameObject productionLineUIItem)
    {
        // Null arrives when Update finds no production for a row name, and that row is left as it
        // is.
        if (productionLine == null)
        {
            return;
        }

        var productionLineUI = productionLineUIItem.GetComponentInChildren<ProductionLineUI>();

        // The remaining time is the finish time minus the current server time, and it goes
        // negative once the finish time has passed.
        TimeSpan lineFinishTime = productionLine.FinishDateTime - DataSource.Source.GetCurrentServerTime();

        var station = MainDataModel.Stations.FirstOrDefault(s => s.SystemsID == productionLine.SystemId
                                                                 && s.InstanceID == productionLine.InstanceId);

        productionLineUI.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = productionLine.ResultItem
                               + " (кол-во: " + productionLine.Count + ")"
                               + " Станция: " + station.StationName + "\n"
                               + "Осталось: " + TextHelper.GetLearningTimeFormat(lineFinishTime);

        // The scheme is looked up in static scheme data by the result item name plus the "#Scheme"
        // suffix.
        var schemeNameForItem = productionLine.ResultItem + "#Scheme";

        var itemForProduction = StaticValues.SchemesStatic.FirstOrDefault(i => i.Name == schemeNameForItem);

        var secCount = SchemeHelper.GetCountOfSecForProduction(			
            itemForProduction.ItemProductionScheme,
            productionLine.Count);

        // The fill is the elapsed share of the total time: with 200 seconds in total and 50
        // remaining, (200 - 50) * 100 / 200 / 100 gives 0.75.
        var progress = (float)(secCount - lineFinishTime.TotalSeconds) * 100 / secCount / 100;

        productionLineUI.ProgressImage.fillAmount = progress;
    }

    /// <summary>
    /// Производственная линия была выбрана.
    /// </summary>
    /// <param name="lineIndex">Номер строки производства.</param>
    private void LineClick(int lineIndex)
    {
        // Without a chosen scheme, a click only raises an alert.
        if (this.CurrentSelectedScheme != null)
        {
            this._selectedLineForProduction = lineIndex;

            // Keeps the clicked line index for the callback. The count offered is the largest
            // amount the scheme can produce from the current station storage.
            var countItem = SchemeHelper.GetMaxItemForStartProductionByStorageSource(
                this._currentSelectedScheme,
                MainDataModel.CurrentStationStorage);

            //// предмет для производства
            var itemForProduction = new CommonItem { Count = countItem, ItemName = this.CurrentSelectedScheme.ProductionResultName };

            ((ItemCountPanelUI)ViewGlobalController.ItemCountView).InitInfoPanel(this.SendForProductionStart, itemForProduction, ItemCountPanelUI.CountPanelState.Production);

            ViewGlobalController.ItemCountView.SetActive(true);
        }
        else
        {
            MainController.AlertList.Add(new AlertData { Title = "Не выбран чертеж", Text = "Для начала производства нужно выбрать чертеж." });
        }
    }

    /// <summary>
    /// Отправка на сервер запроса начала производства.
    /// </summary>
    /// <param name="itemForProduction">Предмет для производства.</param>
    private void SendForProductionStart(CommonItem itemForProduction)
    {
        Debug.Log("Отправлена команда на начало производства.");

        // Combines the count and item name returned by the panel with the line index saved in
        // LineClick.
        var paramForProduction = new ProductionTask
            { Count = itemForProduction.Count, ProductionLineNumber = this._selectedLineForProduction, ResultItemName = itemForProduction.ItemName };

        MainController.AppServerClient.send(CommandEnum.StartProduction, paramForProduction);
    }

    public static string NotificationText = string.Empty;
}
