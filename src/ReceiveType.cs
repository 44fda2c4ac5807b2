/// <summary>
/// Message codes the chat panel sends under.
/// </summary>
public enum ReceiveType
{
    BroadcastChat = Cmd.SEND_GET_CHAT_MESSAGE
}
