/*
 * Builds a voting tab that turns MainDataModel.VotingList entries into one row per option. Each
 * entry's text has the vote marker removed and is split on '#' into the option text, a sprite type
 * name and a sprite name. Entries with the same option text merge into one row: every entry not
 * from "BOT" adds to the count, and the row is flagged if the current character made any of them.
 * The rows go to a ListUI whose item callback fills them and links clicks to a vote command.
 * InitTab binds that list before the first UpdateTab.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class VotingTab : TabUI
{
    public class Voiting
    {
        public bool IsCurrentUser;

        public int Count;

        public string Text;

        public SpriteTypeEnum SpriteType;

        public string SpriteName;
    }

    [SerializeField] private ListUI _scrollView;

    [SerializeField] private VoitingItemUI _listItemPrefab;

    [SerializeField] private Button _updateVoitingButton;

    private const string VOTE = "#VOTE#";

    private const string ICONTYPE = "#";

    private const string ICONNAME = "#";

    private List<Voiting> _voiting = new List<Voiting>();

    public override FastUIType TabType => FastUIType.Voting;
    
    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // Checks the serialized references; a missing one disables the component.
        OnEnable();

        StartInit();

        base.InitTab(tabTitleButton);

        UpdateTab();
    }

    public override void UpdateTab()
    {
        _voiting = new List<Voiting>();

        foreach (Feedback votingObject in MainDataModel.VotingList)
        {
            string text = votingObject.Text.Replace(VOTE,string.Empty);

            // For example, "Option#FastIcon#logo" gives ["Option", "FastIcon", "logo"].
            string[] splitedText = text.Split('#');

            string currentItemText = splitedText[0];
            
            var currenItem = _voiting.FirstOrDefault(v => v.Text == currentItemText);

            if (currenItem == null)
            {
                // The three-part check only applies to the first entry for an option text; later
                // entries with that text merge whatever their shape.
                if(splitedText.Count() != 3)
                {
                    Debug.LogError("wrong voting text");
                    continue;
                }

                var spriteType = SpriteTypeEnum.FastIcon;
                
                try
                {
                    // Enum.Parse throws on an unknown name, so the catch skips that entry.
                    spriteType = (SpriteTypeEnum)System.Enum.Parse(typeof(SpriteTypeEnum), splitedText[1]);
                }
                catch
                {
                    Debug.LogError("not found icon for voting");
                    continue;
                }


                // A "BOT" entry creates the option with a count of 0, so an option can be listed
                // with no votes.
                currenItem = new Voiting() { SpriteType = spriteType, SpriteName = splitedText[2], Text = currentItemText, Count = votingObject.CharacterName == "BOT" ? 0 : 1 , IsCurrentUser = (votingObject.CharacterName == MainDataModel.CurrentCharacter.Name) };

                _voiting.Add(currenItem);
            }
            else
            {
                // Once set, IsCurrentUser stays true for the rest of the loop.
                if (!currenItem.IsCurrentUser && votingObject.CharacterName == MainDataModel.CurrentCharacter.Name)
                {
                    currenItem.IsCurrentUser = true;
                }

                if (votingObject.CharacterName != "BOT")
                {
                    currenItem.Count++;
                }
            }
        }

        // The list is rebuilt from scratch on every call and then handed to the ListUI to redraw.
        _scrollView.Refresh<VotingTab.Voiting>(_voiting);

        _updateVoitingButton.gameObject.SetActive(true);
    }

    public void UpdateRatingButtonClick ()
    {
        // Hidden until the next UpdateTab shows it again.
        _updateVoitingButton.gameObject.SetActive (false);

        SendUpdateVotingCommand();
    }

    public static void SendUpdateVotingCommand ()
    {
        // Sends the marker alone, while Click appends an option's text to it.
        MainController.AppServerClient.send (CommandEnum.FeedBack, VOTE);
    }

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

        if (_updateVoitingButton == null)
        {
            Debug.Log("_updateVoitingButton is not set.");
            enabled = false;
        }
    }

    private void StartInit()
    {
        _scrollView.Init(SetVotingItemData, true, _listItemPrefab.gameObject, null, null);

        _updateVoitingButton.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            // Cleared before UpdateTab, so each request causes a single rebuild.
            NeedUpdate = false;
            UpdateTab();
        }
    }

    private  void SetVotingItemData(int index, GameObject listUIItem)
    {
        var votingItemUI = listUIItem.GetComponent<VoitingItemUI>();

        if (votingItemUI == null)
        {
            Debug.LogError("voitingItemUI not found");
            return;
        }

        votingItemUI.CountText.text = _voiting[index].Count.ToString();

        votingItemUI.CurrentText.text = _voiting[index].Text;

        SpriteHelper.LoadPicture(_voiting[index].SpriteType, _voiting[index].SpriteName, votingItemUI.LogoImage);

        // The lambda captures the row index, and Click reads whatever _voiting holds at that index
        // when the click happens.
        votingItemUI.ItemButton.onClick.AddListener(() => { Click(index); });

        // Rows with a count of zero get no highlight, and the current user's own vote gets a
        // different color from other voted rows.
        if (_voiting[index].Count > 0)
        {
            if (_voiting[index].IsCurrentUser)
            {
                votingItemUI.SetRatingBackgroundColor(true);
            }
            else
            {
                votingItemUI.SetRatingBackgroundColorNew(true);
            }
        }
    }

    private void Click(int index)
    {
        // Nothing is sent if the current character already voted for this option.
        if (!_voiting[index].IsCurrentUser)
        {
            MainController.AppServerClient.send(CommandEnum.FeedBack, VOTE + _voiting[index].Text);
        }
    }
}
