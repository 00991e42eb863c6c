/*
 * Shows the rating list from MainDataModel.RatingList with a manual refresh button. InitTab
 * validates the references, binds the list to SetRatingItemData with the button hidden, then draws
 * the list once and shows the button. Pressing the button hides it and requests new data. The next
 * Update after NeedUpdate is raised redraws the list and shows the button again.
 */
using System.Linq;
using SqlAdapter;
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Управляет состояниями для открытия вкладки Рейтинг.
/// </summary>
internal class RatingTab : TabUI
{
    /// <summary>
    /// View для управления списком Рейтинга.
    /// </summary>
    [SerializeField]
    private ListUI _scrollView;

    /// <summary>
    /// Префаб для списка Рейтинга.
    /// </summary>
    [SerializeField]
    private RatingItemUI _listItemPrefab;

    /// <summary>
    /// Кнопка обновления данных.
    /// </summary>
    [SerializeField]
    private Button _updateRatingButton;

    public override FastUIType TabType
    {
        get
        {
            return FastUIType.Rating;
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        this.OnEnable();

        this.StartInit();
        base.InitTab(tabTitleButton);
        this.UpdateTab();
    }

    public override void UpdateTab()
    {
        // Each redraw shows the refresh button again, ending the hidden state that a click set.
        this._scrollView.Refresh(MainDataModel.RatingList);
        this._updateRatingButton.gameObject.SetActive(true);
    }

    public void UpdateRatingButtonClick()
    {
        this._updateRatingButton.gameObject.SetActive(false);
        // The button stays hidden until the next redraw, so a second request cannot be sent from
        // it in the meantime.
        SendUpdateRatingCommand();
    }

    public static void SendUpdateRatingCommand()
    {
        MainController.AppServerClient.send(CommandEnum.GetRating, string.Empty);
    }

    private void OnEnable()
    {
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

        if (this._updateRatingButton == null)
        {
            Debug.Log("_updateRatingButton is not set.");
            this.enabled = false;
        }
    }

    private void StartInit()
    {
        // Binds row filling and the prefab before the first Refresh; the button stays hidden until
        // UpdateTab runs.
        this._scrollView.Init(this.SetRatingItemData, true, this._listItemPrefab.gameObject);

        this._updateRatingButton.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (this.NeedUpdate)
        {
            this.NeedUpdate = false;
            this.UpdateTab();
        }
    }

    private void SetRatingItemData(int index, GameObject listUIItem)
    {
        var ratingItemUI = listUIItem.GetComponent<RatingItemUI>();
        if (ratingItemUI == null)
        {
            Debug.LogError("ratingItemUI not found");
            return;
        }


        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, MainDataModel.RatingList[index].AvatarId, ratingItemUI.AvatarImage);

        // Online state is shown only for characters found by name in the contact list; everyone
        // else gets no indicator.
        var contactInfo = MainDataModel.MyContactsList.FirstOrDefault(
            c => c.CharacterName == MainDataModel.RatingList[index].CharacterName);

        ratingItemUI.OnlineIndicator.gameObject.SetActive(contactInfo != null);

        if (contactInfo != null)
        {
            ratingItemUI.SetOnlineIndicator(contactInfo.IsOnline);
        }

        // The current character is highlighted first. Otherwise a character is marked new when
        // TextHelper.GetTimeAgoTimeSpan of the enter or exit time has 4 or fewer whole days, e.g.
        // 4 days 23 hours counts but 5 days does not.
        if (MainDataModel.RatingList[index].CharacterName == MainDataModel.CurrentCharacter.Name)
        {
            // Выделить персонажа
            ratingItemUI.SetRatingBackgroundColor(true);
        }
        else if (TextHelper.GetTimeAgoTimeSpan(MainDataModel.RatingList[index].EnterOrExitDateTime).Days <= 4)
        {
            // Выделить новых персонажей
            ratingItemUI.SetRatingBackgroundColorNew(true);
        }

        ratingItemUI.RatingText.text = TextHelper.GetRatingText(MainDataModel.RatingList[index]);

        // The faction logo is chosen from the corporation name through FractionHelper.
        SpriteHelper.LoadPicture(SpriteTypeEnum.Fraction, FractionHelper.GetFractionIdByName(MainDataModel.RatingList[index].CorporationName), ratingItemUI.FractionLogoImage);
    }
}
