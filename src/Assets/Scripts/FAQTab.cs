using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Отображает справочную информацию.
/// </summary>
internal class FAQTab : TabUI
{
    /// <summary>
    /// Текст страницы справки.
    /// </summary>
    [SerializeField]
    private Text _pageText;

    /// <summary>
    /// Текст с номером страницы справки.
    /// </summary>
    [SerializeField]
    private Text _pageNumberText;

    /// <summary>
    /// Кнопка "Предыдущая страница".
    /// </summary>
    [SerializeField]
    private Button _peviousPageButton;

    /// <summary>
    /// Кнопка "Следующая страница".
    /// </summary>
    [SerializeField]
    private Button _nextPageButton;

    /// <summary>
    /// Картинка на странице.
    /// </summary>
    [SerializeField]
    private Image _pageImage;

    /// <summary>
    /// Панель страницы справки.
    /// </summary>
    [SerializeField]
    private GameObject _panelForHelp;

    /// <summary>
    /// Список оглавления.
    /// </summary>
    [SerializeField]
    private ListUI _scrollView;

    /// <summary>
    /// Префаб элемента списка.
    /// </summary>
    [SerializeField]
    private GameObject _listItemPrefab;

    /// <summary>
    /// Номер текущей страницы.
    /// </summary>
    private int _currentPageNumber;

    /// <summary>
    /// Тип вкладки.
    /// </summary>
    public override FastUIType TabType
    {
        get
        {
            return FastUIType.FAQ;
        }
    }

    /// <summary>
    /// Обновляет вкладку.
    /// </summary>
    public override void UpdateTab()
    {
        // Clearing the flag here means Update will not see this request and will not return to the
        // contents page.
        if (this.NeedUpdate)
        {
            this.NeedUpdate = false;
        }
    }

    /// <summary>
    /// Переходит на следующую/предыдущую страницу.
    /// </summary>
    /// <param name="setNext">Следующая, если истина и предыдущая, если ложь.</param>
    public void SetNewPage(bool setNext)
    {
        // There is no bounds check here. The range 0..FINISH_PAGE holds only because the previous
        // button is hidden on page 0 and the next button is hidden on FINISH_PAGE.
        this.UpdatePageNavigationAndPage(setNext ? _currentPageNumber + 1 : _currentPageNumber - 1);
    }

    /// <summary>
    /// Инициализирует компонент.
    /// </summary>
    private void OnEnable()
    {
        // Every reference is checked and logged rather than stopping at the first missing one.
        // Unity does not call Start or Update while the component is disabled.
        if (!this._pageText)
        {
            Debug.Log("_pageText is not set.");
            this.enabled = false;
        }

        if (!this._peviousPageButton)
        {
            Debug.Log("_peviousPageButton is not set.");
            this.enabled = false;
        }

        if (!this._nextPageButton)
        {
            Debug.Log("_nextPageButton is not set.");
            this.enabled = false;
        }

        if (!this._pageImage)
        {
            Debug.Log("_pageImage is not set.");
            this.enabled = false;
        }

        if (!this._pageNumberText)
        {
            Debug.Log("_pageNumberText is not set.");
            this.enabled = false;
        }

        if (!this._panelForHelp)
        {
            Debug.Log("_panelForHelp is not set.");
            this.enabled = false;
        }

        if (!this._scrollView)
        {
            Debug.Log("_scrollView is not set.");
            this.enabled = false;
        }

        if (!this._listItemPrefab)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }
    }

    /// <summary>
    /// Выполняет первоначальную настройку.
    /// </summary>
    private void Start()
    {
        // The contents list is filled before page 0 makes it visible.
        this.UpdateTableOfContectList();
        this.UpdatePageNavigationAndPage(0);
    }

    /// <summary>
    /// Обновляет представление в игровом цикле.
    /// </summary>
    private void Update()
    {
        if (this.NeedUpdate)
        {
            this.NeedUpdate = false;
            // A pending update always sends the tab back to the contents page.
            this.UpdatePageNavigationAndPage(0);
        }
    }

    /// <summary>
    /// Обновляет навигацию и страницу.
    /// </summary>
    /// <param name="newPageNumber">Номер новой страницы.</param>
    private void UpdatePageNavigationAndPage(int newPageNumber)
    {
        this._currentPageNumber = newPageNumber;
        // Page 0 shows the contents list. Any positive number shows the help panel instead, and
        // the two are never visible together.
        bool isSpecificPage = this._currentPageNumber > 0;
        // Page 0 is the table of contents, so it gets no "N of M" prefix, only the title line. If
        // FINISH_PAGE were 10, page 3 would read "3 страница из 10", a line break, then the page
        // title.
        this._pageNumberText.text = (this._currentPageNumber == 0 ? string.Empty : this._currentPageNumber + " страница из " + FAQHelper.FINISH_PAGE) + "\n" + FAQHelper.GetHelpTitleText(this._currentPageNumber);
        this._peviousPageButton.gameObject.SetActive(isSpecificPage);
        // Only exact equality with FINISH_PAGE hides the next button.
        this._nextPageButton.gameObject.SetActive(this._currentPageNumber != FAQHelper.FINISH_PAGE);
        this._scrollView.gameObject.SetActive(!isSpecificPage);
        this._panelForHelp.SetActive(isSpecificPage);

        // Image and text are loaded only for help pages. On page 0 the hidden panel keeps whatever
        // the last page left there.
        if (isSpecificPage)
        {
            SpriteHelper.LoadPicture(SpriteTypeEnum.Help, this._currentPageNumber, this._pageImage);
            this._pageText.text = FAQHelper.GetHelpText(this._currentPageNumber);
        }
    }

    /// <summary>
    /// Обновляет список оглавления.
    /// </summary>
    private void UpdateTableOfContectList()
    {
        this._scrollView.Init(this.SetTableOfContectItemData, true, this._listItemPrefab.gameObject);
        this._scrollView.Refresh(FAQHelper.TableOfContentPageList);
    }

    /// <summary>
    /// Устанавливает данные для элемента оглавления.
    /// </summary>
    /// <param name="index">Индекс страницы.</param>
    /// <param name="listUIItem">Объекта списка.</param>
    private void SetTableOfContectItemData(int index, GameObject listUIItem)
    {
        // Тыкаем в UI элемент тэг-параметр.
        ItemUI uiItem = listUIItem.GetComponentInChildren<ItemUI>();
        // If a component is missing, the item stays unconfigured and gets no click handler.
        if (uiItem == null)
        {
            Debug.LogError("uiItem not found");
            return;
        }

        Button uiItemButton = uiItem.GetComponentInChildren<Button>();
        if (uiItemButton == null)
        {
            Debug.LogError("uiItemButton not found");
            return;
        }

        Text uiItemLabel = uiItemButton.GetComponentInChildren<Text>();
        if (uiItemLabel == null)
        {
            Debug.LogError("uiItemLabel not found");
            return;
        }

        // The index is a position in TableOfContentPageList, not a page number.
        int pageNumber = FAQHelper.TableOfContentPageList[index];
        uiItem.CountBackground.gameObject.SetActive(false);
        uiItem.SlotLevel.gameObject.SetActive(false);
        uiItemLabel.text = FAQHelper.GetHelpTitleText(pageNumber);
        FAQHelper.SetIconForTableOfContentItem(pageNumber, uiItemButton.image);
        uiItemButton.onClick.AddListener(
            delegate 
            { 
                // The closure captures the list index, and the click maps it back to a page
                // through TableOfContentPageList.
                this.SelectTableOfContectItem(index); 
            });
    }

    /// <summary>
    /// Выбирает элемент оглавления.
    /// </summary>
    /// <param name="index">Индекс элемента.</param>
    private void SelectTableOfContectItem(int index)
    {
        UpdatePageNavigationAndPage(FAQHelper.TableOfContentPageList[index]);
    }
}
