using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the private rooms list in the profile popup. Tapping it connects to that room, as
/// the tables screen does for a chosen room.
/// </summary>
public class PrivateRoomList : MonoBehaviour
{
    public Text txtRoomName;
    public Text txtPlayerCount;
    public Text txtInfo;
    public Image imgBackground;

    private string server;
    private string port;
    private string roomId;
    private string roomName;

    public void roomListItemText(string roomName, string playerCount, string info, Color backgroundColor)
    {
        this.roomName = roomName;
        txtRoomName.text = roomName;
        txtPlayerCount.text = playerCount;
        txtInfo.text = info;
        imgBackground.color = backgroundColor;
    }

    public void roomListItemValue(string server, string port, string roomId)
    {
        this.server = server;
        this.port = port;
        this.roomId = roomId;
    }

    public void OnClickedRoom()
    {
        GameManager.Instance.ConnectToServer(new string[] { server, port, roomId, "0", roomName });
    }
}
