/*
 * Shows an NPC dialog: the NPC's portrait, details and current lines, plus a list of reply buttons
 * built from MainDataModel.CurrentDialog.Phrases. Two flags drive Update. NeedUpdate rebuilds the
 * reply list and blanks the NPC block. NeedUpdateDialog reads the current node: a null dialog ends
 * the conversation, the node named BB asks the server for a station-events check, and a node with
 * phrases fills in the NPC. Choosing a reply shows the loading panel and sends the phrase index to
 * the server.
 */
using System;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class DialogUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private Image _currentContactImage;
    [SerializeField]
    private Text _currentContactInfo;
    [SerializeField]
    private Text _npcPhraseText;
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;
    [SerializeField]
    private GameObject _loadingPanel;

    /// <summary>
    /// Raised by other code so that the next Update reads the current dialog node. It is cleared
    /// before use, so each raise is handled once.
    /// </summary>
    internal bool NeedUpdateDialog;

    internal void SetLoadingPanel(bool visible)
    {
        _loadingPanel.SetActive(visible);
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
    }

    private void Start()
    {
        _currentContactImage.gameObject.SetActive(false);
        _currentContactInfo.text = String.Empty;
        _npcPhraseText.text = String.Empty;
        _scrollView.Init(SetDialogItemData, true, _listItemPrefab.gameObject, null, null);

        // The view starts in its loading state. Within this class, only a dialog node that has
        // phrases hides the loading panel again.
        SetLoadingPanel(true);
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;

            if (MainDataModel.CurrentDialog != null)
            { 
                // With no dialog the list keeps its old items; the NPC block is blanked either
                // way.
                _scrollView.Refresh(MainDataModel.CurrentDialog.Phrases);
            }
            _currentContactImage.gameObject.SetActive(false);
            _currentContactInfo.text = String.Empty;
            _npcPhraseText.text = String.Empty;
        }

        if (NeedUpdateDialog)
        {
            NeedUpdateDialog = false;

            if (MainDataModel.CurrentDialog == null)
            {
                ClearNpcBlock();
                EndOfDialog();
            }
            else
            {
                // This node hands off to the server: the dialog event status is marked as sent and
                // the loading panel stays up.
                if (MainDataModel.CurrentDialog.NodeName == "BB")
                {
                    ClearNpcBlock();
                    SetLoadingPanel(true);
                    MainDataModel.CheckNewDialogEventStatus = MainDataModel.CheckDialogEventStatus.SendedToServer;
                    MainController.AppServerClient.send(CommandEnum.CheckStationEventsAfterDocking, String.Empty);
                }
                else
                {
                    if (MainDataModel.CurrentDialog.Phrases.Count > 0)
                    {
                        SetNpc();
                        SetLoadingPanel(false);
                    }
                    else
                    {
                        // A node with no phrases clears the NPC but leaves the loading panel as it
                        // was.
                        ClearNpcBlock();
                    }
                }
            }
        }
    }

    private void SetDialogItemData(int index, GameObject listUIItem)
    {
        var dialogItemButton = listUIItem.GetComponentInChildren<Button>();
        if (dialogItemButton == null)
        {
            Debug.LogError("dialogItemButton not found");
            return;
        }

        dialogItemButton.GetComponentInChildren<Text>().text = TextHelper.GetDialogTextById(MainDataModel.CurrentDialog.Phrases[index]);
        // The lambda captures index, so each button sends its own position in Phrases.
        dialogItemButton.onClick.AddListener(()=>PhraseSelect(index));
    }

    private void ClearNpcBlock()
    {
        _currentContactInfo.text = String.Empty;
        _currentContactImage.gameObject.SetActive(false);
        // Loads a fallback sprite into the image while it is hidden.
        SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "EquipmentIconNotFound", _currentContactImage);
    }

    private void EndOfDialog()
    {
        // A docked character returns to the station view; otherwise the dialog view is just
        // closed. The fast panel is reset in both cases.
        if (MainDataModel.CurrentCharacter.InStation)
        {
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.StationOnlyDockView);
        }
        else
        {
            ViewGlobalController.CloseView();
        }

        FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    private void SetNpc()
    {
        var missionInfo = MainDataModel.CurrentDialog.CurrentMission != null ? MainDataModel.CurrentDialog.CurrentMission : null;

        // With no node texts, the NPC text is the mission description. Without a mission the
        // method logs and returns before the contact details and portrait are set.
        if (MainDataModel.CurrentDialog.CurrentNodeTextId.Count == 0)
        {
            if (missionInfo != null)
            {
                _npcPhraseText.text = TextHelper.GetMissionInfoText(missionInfo);
            }
            else
            {
                Debug.LogError("missionInfo = null");
                return;
            }
        }
        else
        {
            _npcPhraseText.text = String.Empty;
            // Lines are joined with line breaks: ids A and B give the text of A, a break, then the
            // text of B. Formatted lines are filled in from the mission. If the mission is
            // missing, the method returns, keeping the lines already added and leaving the contact
            // block as it was.
            for (int i = 0; i < MainDataModel.CurrentDialog.CurrentNodeTextId.Count; i++)
            {
                var phrase = MainDataModel.CurrentDialog.CurrentNodeTextId[i];
                if (TextHelper.IsStringWithFormat(phrase))
                {
                    if (missionInfo == null)
                    {
                        Debug.LogError("missionInfo = null");
                        return;
                    }

                    if (i > 0)
                    {
                        _npcPhraseText.text += "\n";
                    }

                    _npcPhraseText.text += SqlAdapter.MissionHelper.GetMissionTagText(phrase, TextHelper.GetDialogTextById(phrase), missionInfo);
                }
                else
                {
                    if (i > 0)
                    {
                        _npcPhraseText.text += "\n";
                    }

                    _npcPhraseText.text += TextHelper.GetDialogTextById(phrase);
                }
            }
        }
        _currentContactInfo.text = "Имя: " + MainDataModel.CurrentDialog.NPC.Name + "\nКорпорация: " + MainDataModel.CurrentDialog.NPC.Corporation.Name + "\nУровень агента: " + MainDataModel.CurrentDialog.NPC.AgentLevel;
        _currentContactImage.gameObject.SetActive(true);
        
        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, MainDataModel.CurrentDialog.NPC.AvatarId, _currentContactImage);
    }

    private void PhraseSelect(int index)
    {
        // The loading panel stays up until a later dialog update with phrases hides it.
        SetLoadingPanel(true);
        MainController.AppServerClient.send(CommandEnum.SelectDialogPhrase, index);
    }
}
