/*
 * Shows the current character's name, corporation, portrait, wallet balance, class text and
 * race-based creation date, all read from MainDataModel. InitTab sets NeedUpdate and calls
 * UpdateTab at once, so the panel is drawn on init. There is no Update method, so a later redraw
 * needs some caller to set NeedUpdate and call UpdateTab again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SqlAdapter;

class CharacterInfoTab : TabUI
{
    [SerializeField]
    private Text _characterInfoText;
    [SerializeField]
    private Image _avatarImage;

    public override FastUIType TabType
    {
        get { 
        
            return FastUIType.Character; 
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        base.InitTab(tabTitleButton);
        NeedUpdate = true;
        UpdateTab();
    }

    public override void UpdateTab()
    {

        if (NeedUpdate)
        {
            NeedUpdate = false;
            // This line assigns the text and the later line appends to it, so their order must
            // stay as is or the name and corporation lines are lost.
            _characterInfoText.text = "Пилот: " + MainDataModel.CurrentCharacter.Name + "\nКорпорация: " + MainDataModel.CurrentCharacter.CorporationName;

            SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, MainDataModel.CurrentCharacter.AvatarId, _avatarImage);

            _characterInfoText.text += "\n\nКредитов на счете: " + MainDataModel.Wallet + "\n\n" + TextHelper.GetClassText(MainDataModel.CurrentCharacter.StartClass, false) + "\n\n" + TextHelper.GetCharacterCreateDateByRace(MainDataModel.CurrentCharacter.RaceType, MainDataModel.CurrentCharacter.CharacterCreateDateTime);
        }
    }

}
