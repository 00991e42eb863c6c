/*
 * Shows a "what's new" panel that lists the change records of one game version at a time, chosen
 * by three tab buttons. All version data is the hard-coded AboutVersionInfo list. InitAboutPanel
 * runs once: it gives the scroll list a row-fill callback, labels the tabs with the first three
 * version strings and shows the version at _currentVersionIndex. A tab click changes that index
 * and refreshes the list. The list then calls SetVersionRecordItemData for each row, which reads
 * the record at that row index from the selected version.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class AboutVersionUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private ListUI _scrollView;
    /// <summary>
    /// Row template handed to the scroll list. AvatarImage shows the record-type marker,
    /// FractionLogoImage shows the record's own icon, and RatingText shows its text.
    /// </summary>
    [SerializeField]
    private RatingItemUI _listItemPrefab;
    /// <summary>
    /// The three tab labels hold the Version strings of entries 0, 1 and 2, in that order.
    /// </summary>
    [SerializeField]
    private Text _tab1ButtonText;
    [SerializeField]
    private Text _tab2ButtonText;
    [SerializeField]
    private Text _tab3ButtonText;

    /// <summary>
    /// Entries run oldest to newest, and a tab index is used directly as an index into this list.
    /// Each record holds its text, a sprite type with a sprite name (here the ToString of an enum
    /// value, such as a FastUIType member), and a record type that picks the marker icon.
    /// </summary>
    internal List<AboutVersion> AboutVersionInfo = new List<AboutVersion>()
    {
        new AboutVersion()
        {
            Version = "0.2.13",
            Records = new List<AboutVersionRecord>()
            {
                new AboutVersionRecord("Для меток объектов (указывающих в каком направлении тот или иной объект) - цвета теперь соответствуют взаимоотношению. Т.е. метки на вражеские корабли - красные, на союзные - зеленые, на нейтральные - белые.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Обновленный интерфейс карт.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Радиус прыжка указан зеленой окруженостью. Если топлива меньше, чем дальность прыжка двигателя - радиус меньше.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("На иконке чата пишется число новых сообщений.", SpriteTypeEnum.FastIcon, FastUIType.Chat.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Туманности на фоне локаций соответствуют туманностям на карте.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Максимальное отдаление в космосе увеличено.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Дальность максимальная прыжка от двигателя.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Перед выбором персонажа в меню случайный фон из тех, что уже встречаются в разных секторах.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("На карту добавлено созвездие, где РСБ сражается с основными силами пиратов.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Функция выброса груза в космосе восстановлена.", SpriteTypeEnum.FastIcon, FastUIType.Cargo.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Убрана ошибка при разговоре с пассажирами.", SpriteTypeEnum.FastIcon, FastUIType.Chat.ToString(), AboutVersionRecordType.Repair),
            }
        },
        new AboutVersion()
        {
            Version = "0.2.14",
            Records = new List<AboutVersionRecord>()
            {
                new AboutVersionRecord("Когда у вас установлена данная версия (и старше), но был обновлен сервер - будет открываться страница для скачивания более новой версии.", SpriteTypeEnum.FastIcon, FastUIType.Settings.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Экран сканирования локации со списком и фильтрами для просмотра объектов.", SpriteTypeEnum.Equipment, SqlAdapter.ItemGroupEnum.Sensor.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("UI чата обновлен.", SpriteTypeEnum.FastIcon, FastUIType.Chat.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Убрана ошибка с обрезанием списка на экранах ангара и рынка.", SpriteTypeEnum.FastIcon, FastUIType.Hangar.ToString(), AboutVersionRecordType.Repair),
            }
        },
        new AboutVersion()
        {
            Version = "0.2.15",
            Records = new List<AboutVersionRecord>()
            {
                new AboutVersionRecord("Встроенная голосовалка в разделе Персонажа.", SpriteTypeEnum.FastIcon, FastUIType.Voting.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Новый экран оборудования.", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Возможность заправки, ремонта брони и запуска с экрана информации о станции.", SpriteTypeEnum.FastIcon, FastUIType.Hangar.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Обновлен UI рынка (фон ячеек и отступы, некоторые правки для разных размеров экранов).", SpriteTypeEnum.FastIcon, FastUIType.Market.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Баг с картинкой одного из типа новостей убран (не прогружалась).", SpriteTypeEnum.FastIcon, FastUIType.News.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Баг убран: есть момент в чате, когда пишешь сообщение и отправляешь его - то на секунду у тебя же появляется значок о новом сообщении.", SpriteTypeEnum.FastIcon, FastUIType.Chat.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("При кликах на предупреждения при попытке вылета из ангара - открывается экран оборудования. Не открывался после обновления UI", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Repair),
            }
        },
    };

    /// <summary>
    /// Index into AboutVersionInfo of the version on display. It starts at 2, so the first display
    /// is the third entry, "0.2.15", and it must stay below the list's Count.
    /// </summary>
    private int _currentVersionIndex = 2;
    /// <summary>
    /// Makes InitAboutPanel do its setup only on the first call, so the scroll list is not
    /// initialised twice.
    /// </summary>
    private bool IsFirstInit = true;
    
    /// <summary>
    /// Checks every serialized reference and logs each missing one. It does not return early, so
    /// all missing references are reported, and any single one disables the component.
    /// </summary>
    private void OnEnable()
    {
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            enabled = false;
        }
        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            enabled = false;
        }
        if (_titleText == null)
        {
            Debug.Log("_titleText is not set.");
            enabled = false;
        }
        if (_tab1ButtonText == null)
        {
            Debug.Log("_tab1ButtonText is not set.");
            enabled = false;
        }
        if (_tab2ButtonText == null)
        {
            Debug.Log("_tab2ButtonText is not set.");
            enabled = false;
        }
        if (_tab3ButtonText == null)
        {
            Debug.Log("_tab3ButtonText is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Called by a tab button with its index (0, 1 or 2). The index is not checked, so a value
    /// outside the list throws when UpdateList indexes AboutVersionInfo.
    /// </summary>
    public void TabButtonClick(int index)
    {
        _currentVersionIndex = index;
        UpdateList();
    }

    /// <summary>
    /// Must be called before any tab click, because UpdateList relies on the scroll list having
    /// been given its callback here.
    /// </summary>
    internal void InitAboutPanel()
    {
        if (IsFirstInit)
        {
            IsFirstInit = false;
            // Registers SetVersionRecordItemData as the row-fill callback and the RatingItemUI
            // prefab as the row object. Later Refresh calls create their rows through these.
            _scrollView.Init(SetVersionRecordItemData, true, _listItemPrefab.gameObject, null, null);
            // Needs at least three entries in AboutVersionInfo; with fewer, indexing throws here.
            _tab1ButtonText.text = AboutVersionInfo[0].Version;
            _tab2ButtonText.text = AboutVersionInfo[1].Version;
            _tab3ButtonText.text = AboutVersionInfo[2].Version;
            UpdateList();
        }
    }

    /// <summary>
    /// Sets the title to the fixed prefix plus the selected version string, then hands that
    /// version's Records list to the scroll list, which fills each row through
    /// SetVersionRecordItemData.
    /// </summary>
    private void UpdateList()
    {
        _titleText.text = "Новое в версии " + AboutVersionInfo[_currentVersionIndex].Version;
        _scrollView.Refresh(AboutVersionInfo[_currentVersionIndex].Records);                     
    }

    /// <summary>
    /// Row-fill callback: index is the row's position in the Records list of the currently selected
    /// version, so it must match the list last passed to Refresh.
    /// </summary>
    private void SetVersionRecordItemData(int index, GameObject listUIItem)
    {
        var item = listUIItem.GetComponent<RatingItemUI>();
        if (item == null)
        {
            Debug.LogError("ratingItemUI not found");
            return;
        }
        // Chooses the marker sprite name: Plus gives "Plus", Repair gives "Repair", and every
        // other type, such as Update, falls through to "ToTopLevel".
        var image = AboutVersionInfo[_currentVersionIndex]
                            .Records[index].RecordType == AboutVersionRecordType.Plus
                            ? "Plus"
                            : (AboutVersionInfo[_currentVersionIndex].Records[index].RecordType == AboutVersionRecordType.Repair
                                        ? "Repair"
                                        : "ToTopLevel");
        // The marker always comes from the OtherIcon sprite set, whatever sprite type the record
        // itself uses.
        SpriteHelper.LoadPicture(SpriteTypeEnum.OtherIcon, image, item.AvatarImage);
        // The record's own icon is loaded from its own sprite type and name, e.g. FastIcon with
        // "Maps".
        SpriteHelper.LoadPicture(AboutVersionInfo[_currentVersionIndex].Records[index].SpriteType, AboutVersionInfo[_currentVersionIndex].Records[index].ImageName, item.FractionLogoImage);        

        item.RatingText.text = AboutVersionInfo[_currentVersionIndex].Records[index].Text;            
    }

    /// <summary>
    /// Only hides the panel. The selected index and the initialised list stay as they are, so
    /// reopening shows the last viewed version.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }
}

/// <summary>
/// One version's entry: the label shown on its tab and in the title, and its records in display
/// order.
/// </summary>
public class AboutVersion
{
    public string Version;
    public List<AboutVersionRecord> Records;    
}

/// <summary>
/// One line in the panel. RecordType chooses the marker, while SpriteType and ImageName choose the
/// icon.
/// </summary>
public class AboutVersionRecord
{
    public string Text;
    public SpriteTypeEnum SpriteType;
    public string ImageName;
    public AboutVersionRecordType RecordType;   

    public AboutVersionRecord(string text, SpriteTypeEnum spriteType, string imageName, AboutVersionRecordType recordType)
    {
        Text = text;
        SpriteType = spriteType;
        ImageName = imageName;
        RecordType = recordType;
    }    
}
