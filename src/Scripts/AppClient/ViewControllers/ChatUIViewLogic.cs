/*
 * Shows local chat in a scrolling list and sends what the player types. Update reads the shared
 * MainDataModel.MessageList on a half-second timer. Each tick it moves at most one unread
 * local-chat message into _currentChatMessages and into the list view, and marks it read so it is
 * not picked again. The list view asks SetItemData for items by index, so _currentChatMessages and
 * the view must always be appended together and in the same order. Sending goes straight to the
 * app server: the field is cleared and nothing is added to the list locally.
 */
using System;
using SqlAdapter;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class ChatUIViewLogic : BaseUIViewLogic
{
    internal int CountOfNewMessages
    {
        // Counts unread chat-type messages written by anyone other than the current character.
        // Update marks at most one message read per tick, so this count drops by at most one every
        // half second.
        get { return MainDataModel.MessageList.Where(item => !item.MessageIsReaded && ChatMessageTypes.Contains(item.MessageType) && item.Character != MainDataModel.CurrentCharacter.Name).Count(); }
    }

    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;
    [SerializeField]
    private InputField _chatInputField;

    private float nextTimeForNewMessage = 0f;
    private List<ChatMessage> _currentChatMessages = new List<ChatMessage>();
    /// <summary>
    /// Only local chat is shown. Adding a type here widens both the counter and the pick in Update.
    /// </summary>
    private List<MessageEnum> ChatMessageTypes = new List<MessageEnum>() { MessageEnum.LocalChat };
    private float deltaForNewMessage = 0.5f;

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
        _scrollView.Init(SetItemData, true, _listItemPrefab.gameObject, null, null);
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
        }

        // Throttle: with deltaForNewMessage at 0.5, five waiting messages take about 2.5 seconds
        // to appear. The fast panel is flagged on every tick, whether or not a message was added.
        if (Time.time >= nextTimeForNewMessage)
        {
            nextTimeForNewMessage = Time.time + deltaForNewMessage;

            // Unlike the counter, this pick also takes the current character's own messages.
            var message = MainDataModel.MessageList.Where(item => !item.MessageIsReaded && ChatMessageTypes.Contains(item.MessageType)).FirstOrDefault();
            if (message != null)
            {
                message.MessageIsReaded = true;
                _currentChatMessages.Add(message);
                _scrollView.Add(message);
            }

            ViewGlobalController.FastPanelView.NeedUpdate = true;
        }
    }

    private void MessageForSend()
    {
        if (!String.IsNullOrEmpty(_chatInputField.text))
        {
            MainController.AppServerClient.send(CommandEnum.SMS, new SqlAdapter.ChatMessage() { ChatId = "local", Character = MainDataModel.CurrentCharacter.Name, Text = _chatInputField.text, MessageType = MessageEnum.LocalChat, AvatarId = MainDataModel.CurrentCharacter.AvatarId });
            _chatInputField.text = String.Empty;
        }
    }

    private void SetItemData(int index, GameObject listUIItem)
    {
        var itemText = listUIItem.GetComponentInChildren<Text>();
        var itemImage = listUIItem.GetComponentInChildren<Image>();
        if (itemText == null || itemImage == null)
        {
            Debug.LogError("Ошибка чата");
            return;
        }

        var message = _currentChatMessages[index];

        // Example: ChatId local, Character Pilot and Text hi give "(local)Pilot: hi".
        itemText.text = "(" + message.ChatId + ")" + message.Character + ": " + message.Text;
        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, message.AvatarId, itemImage);
    }

    public void TextForChatFinishInput()
    {
        MessageForSend();
    }

    public void SendMessage()
    {
        MessageForSend();
    }
}
