/// <summary>
/// Pairs a chat message's text with its ChatMessageType.
/// </summary>
public class ChatMessage
{
    public ChatMessageType ChatType;   
    public string Message;               
}
