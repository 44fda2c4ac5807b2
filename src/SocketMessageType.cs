/// <summary>
/// Message codes the in-game settings send under.
/// </summary>
public class SocketMessageType
{
    public const int ChangeTableSettings = Cmd.SEND_SET_OPTIONS;
}
