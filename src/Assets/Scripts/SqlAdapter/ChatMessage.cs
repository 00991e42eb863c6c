/*
 * Holds one chat message with its sender, avatar, chat id, text, read flag and type.
 */
namespace SqlAdapter
{
	public class ChatMessage
	{
		public string Character { get; set;}

		public int AvatarId {get;set;}
		public string ChatId { get; set;}
		public string Text {get;set;}
		public bool MessageIsReaded {get;set;}
		public MessageEnum MessageType { get; set;}
	}
}
