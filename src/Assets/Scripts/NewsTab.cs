/*
 * Shows one news entry at a time from MainDataModel.SelectedNews, with previous and next buttons
 * that step a news index and request that entry from the server. InitTab asks for index 0 and
 * immediately draws whatever entry is already selected. Later redraws happen in Update whenever
 * NeedUpdate is raised. NewsUpdate copies the shown NewsID back into _currentNewsIndex, so
 * stepping continues from the entry actually displayed.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Вкладка новостей.
/// </summary>
internal class NewsTab : TabUI
{
    [SerializeField] private Text _dateTimeText;

    [SerializeField] private Text _newsText;

    [SerializeField] private Button _newsDayPreviousButton;

    [SerializeField] private Button _newsDayNextButton;

    [SerializeField] private Image _titleImage;

    /// <summary>
    /// Текущий номер новости
    /// </summary>
    private int _currentNewsIndex;

    public override FastUIType TabType
    {
        get { return FastUIType.News; }
    }

    /// <summary>
    /// Вкладка заблокирована для показа?
    /// </summary>
    public override bool IsDisabled
    {
        get { return MainController.GameState == GameStateEnum.GameOnSpace; }
    }

    public override void UpdateTab()
    {
        if (this.NeedUpdate)
        {
            this.NewsUpdate();

            this.NeedUpdate = false;
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        this.OnEnable();

        // Index 0 is sent as the first request, but the entry drawn right after comes from
        // SelectedNews as it already stands.
        SendUpdateNewsCommand(0);
        base.InitTab(tabTitleButton);
        this.NeedUpdate = true;
        this.UpdateTab();
    }

    /// <summary>
    /// Устанавливает дату новости на след. или пред. по нажатию кнопки.
    /// </summary>
    /// <param name="setNext">Установить следующую.</param>
    public void SetNewDate(bool setNext)
    {
        // Steps by one in either direction, e.g. from 5 to 4 on previous. The new value is only a
        // request until NewsUpdate replaces it with the returned NewsID.
        this._currentNewsIndex += setNext ? 1 : -1;

        SendUpdateNewsCommand(this._currentNewsIndex);
    }

    internal static void SendUpdateNewsCommand(int currentNewsIndex)
    {
        MainController.AppServerClient.send(CommandEnum.GetNews, currentNewsIndex);
    }

    private void OnEnable()
    {
        if (!this._dateTimeText)
        {
            Debug.Log("_dateTimeText is not set.");
            this.enabled = false;
        }

        if (!this._newsText)
        {
            Debug.Log("_newsText is not set.");
            this.enabled = false;
        }

        if (!this._newsDayPreviousButton)
        {
            Debug.Log("_newsDayPreviousButton is not set.");
            this.enabled = false;
        }

        if (!this._newsDayNextButton)
        {
            Debug.Log("_newsDayNextButton is not set.");
            this.enabled = false;
        }

        if (!this._titleImage)
        {
            Debug.Log("_titleImage is not set.");
            this.enabled = false;
        }
    }

    private void Update()
    {
        if (this.NeedUpdate)
        {
            this.UpdateTab();
        }
    }

    private void NewsUpdate()
    {
        if (MainDataModel.SelectedNews == null)
        {
            Debug.LogError("Новость не найдена.");
            return;
        }

        // An entry with NewsID 0 or below leaves the view unchanged.
        if (MainDataModel.SelectedNews.NewsID > 0)
        {
            this._currentNewsIndex = MainDataModel.SelectedNews.NewsID;
            this._newsText.text = MainDataModel.SelectedNews.Text;

            SpriteHelper.LoadPicture(SpriteTypeEnum.News, MainDataModel.SelectedNews.Type.ToString(), this._titleImage);

            // Month and day are formatted here; the year part comes from
            // TextHelper.GetStartYearAge applied to the news year.
            this._dateTimeText.text = MainDataModel.SelectedNews.NewsDate.ToString("MMM d ")
                                 + TextHelper.GetStartYearAge(1, MainDataModel.SelectedNews.NewsDate.Year);

            // Previous is hidden on entry 1. Next is hidden on the last index, or when the entry's
            // date is not earlier than today's server date.
            this._newsDayPreviousButton.gameObject.SetActive(!(this._currentNewsIndex == 1));
            this._newsDayNextButton.gameObject.SetActive(
                this._currentNewsIndex != MainDataModel.SelectedNews.MaxNewsIndex
                && MainDataModel.SelectedNews.NewsDate < DataSource.Source.GetCurrentServerTime().Date); //// ТЕК дата
        }
    }
}
