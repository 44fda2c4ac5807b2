/// <summary>
/// Address and name of a room server, as handed out by the web API.
/// </summary>
public class Game
{
    public string ip;
    public int port;
    public string roomId;
    public string roomname;
    public string message;
    public bool playNow;
}
