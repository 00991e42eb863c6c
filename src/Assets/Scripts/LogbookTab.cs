using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Вкладка с событиями.
/// </summary>
internal class LogbookTab : TabUI
{
    /// <summary>
    /// Список записей журнала.
    /// </summary>
    [SerializeField]
    private ListUI _scrollView;

    /// <summary>
    /// Префаб элемента списка.
    /// </summary>
    [SerializeField]
    private GameObject _listItemPrefab;

    /// <summary>
    /// Текст в правой части меню.
    /// </summary>
    [SerializeField]
    private Text _logbookRecordText;

    /// <summary>
    /// Тип плоского интерфейса.
    /// </summary>
    public override FastUIType TabType
    {
        get 
        {
            return FastUIType.Logbook;
        }
    }

    /// <summary>
    /// Инициализирует вкладку.
    /// </summary>
    /// <param name="tabTitleButton">Кнопка, которая открыла вкладку.</param>
    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // OnEnable and Start are called directly so the reference checks and the list setup run
        // before the first refresh below, whatever order Unity has run them in.
        this.OnEnable();
        this.Start();

        base.InitTab(tabTitleButton);
        // Forces UpdateTab to rebuild the list every time the tab is opened, even if nothing
        // marked it dirty.
        this.NeedUpdate = true;
        this.UpdateTab();
    }

    /// <summary>
    /// Обновляет вкладку.
    /// </summary>
    public override void UpdateTab()
    {
        if (NeedUpdate)
        {
            // The flag is cleared first, so each request for an update rebuilds the list only
            // once.
            this.NeedUpdate = false;
            // Row indexes given to SetLogbookItemData and SelectRecordItem point into this same
            // Missions collection, so it must not change between refresh and click.
            this._scrollView.Refresh(MainDataModel.Missions);
        }
    }

    /// <summary>
    /// Инициализирует компонент.
    /// </summary>
    private void OnEnable()
    {
        // Both checks always run so every missing reference is logged, and either one disables the
        // component.
        if (this._scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            this.enabled = false;
        }

        if (this._listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }
    }

    /// <summary>
    /// Первоначальная инициализация.
    /// </summary>
    private void Start()
    {
        // Registers the row filler and the selection-style callback that the list calls for each
        // row.
        this._scrollView.Init(
            this.SetLogbookItemData,
            true,
            this._listItemPrefab.gameObject,
            this.SetSelectedStyleAction);
    }

    /// <summary>
    /// Тыкает в UI элемент данные записи журнала событий.
    /// </summary>
    /// <param name="index">Индекс объекта с данными, который должен быть вставлен в UI элемент.</param>
    /// <param name="listUIItem">Объекта списка.</param>
    private void SetLogbookItemData(int index, GameObject listUIItem)
    {
        // Тыкаем в UI элемент тэг-параметр.
        LogbookRecordUI recordItem = listUIItem.GetComponentInChildren<LogbookRecordUI>();
        // Each lookup returns early on failure and leaves the row partly filled, with no click
        // handler.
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

        // The index is expected to be within MainDataModel.Missions.
        MissionInfo currentItem = MainDataModel.Missions[index];
        Text recordLabel = recordItemButton.GetComponentInChildren<Text>();
        if (recordLabel == null)
        {
            Debug.LogError("recordLabel not found");
            return;
        }

        // Прячем ненужное.
        recordItem.CountBackground.gameObject.SetActive(false);
        recordItem.SlotLevel.gameObject.SetActive(false);

        // Заголовок
        recordLabel.text = TextHelper.GetMissionTitleByType(currentItem.MissionType);

        // Задаем иконку для элемента
        this.SetIconForMission(recordItem.SlotButtonImage, currentItem);

        // A click fills the right-hand text and marks the row as selected in the list.
        recordItemButton.onClick.AddListener(
            delegate
            {
                this.SelectRecordItem(index);
                this._scrollView.SetSelected(index);
            });
    }

    /// <summary>
    /// Устанавливает цвет фона для выбранного или невыбранного элемента.
    /// </summary>
    /// <param name="isSelected">Признак, выбран ли элемент списка.</param>
    /// <param name="listUIItem">Объекта списка.</param>
    private void SetSelectedStyleAction(bool isSelected, GameObject listUIItem)
    {
        LogbookRecordUI recordItem = listUIItem.GetComponentInChildren<LogbookRecordUI>();
        if (recordItem == null)
        {
            Debug.LogError("recordItem not found");
            return;
        }

        recordItem.SetContactBackgroundColor(isSelected);
    }

    /// <summary>
    /// Выбирает сообщение из списка.
    /// </summary>
    /// <param name="index">Номер сообщения в списке.</param>
    private void SelectRecordItem(int index)
    {
        this._logbookRecordText.text = TextHelper.GetMissionInfoText(MainDataModel.Missions[index]);
    }

    /// <summary>
    /// Устанавливает изображение для миссии.
    /// </summary>
    /// <param name="iconImage">Поле иконки.</param>
    /// <param name="mission">Объект миссии.</param>
    private void SetIconForMission(Image iconImage, MissionInfo mission)
    {
        // Delivery and any-source missions show the icon of their item's group. Every other type,
        // including any added later, falls back to the Agents icon.
        switch (mission.MissionType)
        {
            case MissionType.DeliveryMission:
            case MissionType.GetFromAnySource:
                Item staticItem = StaticValues.GetItemFromStaticData(mission.Item);
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, staticItem.Group, iconImage);
                break;
            case MissionType.OtherMission:
            case MissionType.Passenger:
            default:
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, FastUIType.Agents.ToString(), iconImage);
                break;
        }
    }
}
