using System;
using System.Net;

/// <summary>
/// Holds the connection to the room server and writes the client's messages as "code;body" with
/// the codes of Cmd. Received messages are decrypted on the socket's worker thread and handed to
/// the callbacks given to Connect; GameManager queues them for the main thread.
/// </summary>
public class SocketController
{
    public const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

    private static SocketController mInstance;
    private SocketConnection connection;
    private volatile bool connected;

    public static SocketController getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SocketController();
        }
        return mInstance;
    }

    /// <summary>
    /// Callbacks run on socket worker threads. Callbacks of an earlier connection are ignored once
    /// a newer one is made or the link is closed on purpose.
    /// </summary>
    public void Connect(string ip, int port, Action onConnected, Action<string> onMessage, Action<string> onLost)
    {
        Disconnect();
        IPAddress address;
        SocketConnection con = SocketConnection.createConnection(ip, port, !IPAddress.TryParse(ip, out address));
        con.onConnect = (c) =>
        {
            if (c != connection) return;
            connected = true;
            onConnected();
        };
        con.onData = (c, data) =>
        {
            if (c != connection) return;
            onMessage(Cryptor.Decrypt(data, EncryptionKey));
        };
        // Always set: SocketConnection calls it without a null check when a read fails.
        con.onDisconnect = (c, reason) =>
        {
            if (c != connection) return;
            connected = false;
            onLost(reason);
        };
        connection = con;
        con.Connect();
    }

    public void Disconnect()
    {
        SocketConnection con = connection;
        connection = null;
        connected = false;
        if (con != null)
        {
            try
            {
                con.CloseConnection();
            }
            catch (Exception ex)
            {
                Tools.Log("SocketController Disconnect " + ex.Message, true);
            }
        }
    }

    public bool IsConnected()
    {
        return connection != null && connected;
    }

    public void SendMessageToServer(int code, string body)
    {
        if (!IsConnected())
        {
            Tools.Log("Not connected, dropped " + code + ";" + body, true);
            return;
        }
        connection.Send(code + ";" + body);
    }

    /// <summary>
    /// Asks for a new table with the options of the create-board popup (or its defaults when a
    /// placeholder table was tapped). firstRound makes the server fill the other seats with bots
    /// at once.
    /// </summary>
    public void SendMasaKur(bool firstRound)
    {
        SendMasaKur(firstRound, UICreateBoard.GetOptions());
    }

    /// <summary>
    /// options: hand count index, table type (1 public, 2 private, 3 protected), indicator index
    /// (0 with indicator), partner index (1 with partner).
    /// </summary>
    public void SendMasaKur(bool firstRound, int[] options)
    {
        int[] matchLengths = new int[] { 2, 5, 7, 11, 15, 21 };
        int matchLength = matchLengths[Math.Max(0, Math.Min(matchLengths.Length - 1, options[0]))];
        // Index 0 of the indicator choice means "with indicator"; option 4 is 3 for partner games.
        string body = (firstRound ? "1" : "0")
            + ";1=" + options[1]
            + ";3=" + matchLength
            + ";4=" + (options[3] == 1 ? 3 : 0)
            + ";6=0"
            + ";7=" + (options[2] == 0 ? 1 : 0)
            + ";12=0";
        SendMessageToServer(Cmd.SEND_CREATE_TABLE_REQUEST, body);
    }

    /// <summary>
    /// A discard: pullType is 0 after drawing from the pile, 1 after taking the neighbour's
    /// discard, -1 for the starting player's first discard.
    /// </summary>
    public void SendUserAction(int tableId, int pullType, int stoneCode)
    {
        SendMessageToServer(Cmd.SEND_USER_ACTION, tableId + ";" + pullType + "=" + stoneCode + "=false=false");
    }

    /// <summary>
    /// A finish: the finishing stone, whether it is a pairs finish, and the rack as 24 comma
    /// separated codes.
    /// </summary>
    public void SendElBitti(int tableId, int stoneCode, bool isDouble, string rack)
    {
        string doubleText = isDouble ? "true" : "false";
        SendMessageToServer(Cmd.SEND_USER_ACTION, tableId + ";" + CardActions.PUT_PIECE_TO_FINISH + "=" + stoneCode + "=" + doubleText + "=" + doubleText + "=" + rack);
    }

    public void SendCifteGit(int tableId)
    {
        SendMessageToServer(Cmd.GO_DOUBLE, "" + tableId);
    }

    public void SendProfileRequest(string username)
    {
        SendMessageToServer(Cmd.SEND_PROFILE_REQUEST, username);
    }

    public void SendIgnorePlayer(string username, string ignore)
    {
        SendMessageToServer(Cmd.IGNORE_PLAYER, username + ";" + ignore);
    }

    /// <summary>
    /// The complaint text goes last, so semicolons in it do not shift the other fields.
    /// </summary>
    public void SendComplainAboutChat(string username, string nick, string complaint, string complainer)
    {
        SendMessageToServer(Cmd.COMPLAIN_ABOUT_CHAT, username + ";" + nick + ";" + complainer + ";" + complaint);
    }

    public void SendInviteRequest(string username, string tableId)
    {
        SendMessageToServer(Cmd.SEND_INVITE_REQUEST, tableId + ";" + username);
    }

    public void SendInviteAnswer(int tableId, string inviter, bool accept)
    {
        SendMessageToServer(Cmd.SEND_INVITE_ANSWER, tableId + ";" + inviter + ";" + (accept ? "1" : "0"));
    }

    public void SendKickUser(string username, string tableId)
    {
        SendMessageToServer(Cmd.KICK_USER, tableId + ";" + username);
    }

    /// <summary>
    /// Leaving the table; during a match this counts as abandoning it.
    /// </summary>
    public void ExitBoard(string tableId)
    {
        SendMessageToServer(Cmd.SEND_LEFT_GAME, tableId + ";1");
    }

    /// <summary>
    /// Leaving after the table accepted the stand-up request (leaveType "2": no points lost).
    /// </summary>
    public void LeaveRequestConfirmed(int tableId, string leaveType)
    {
        SendMessageToServer(Cmd.SEND_LEFT_GAME, tableId + ";" + leaveType);
    }

    /// <summary>
    /// Asks the other players at the table to let this player leave without losing points.
    /// </summary>
    public void SendStandUpRequest(int tableId)
    {
        SendMessageToServer(Cmd.SEND_STANDUP_REQUEST, "" + tableId);
    }

    public void SendStandUpAnswer(int tableId, bool answer)
    {
        SendMessageToServer(Cmd.SEND_STANDUP_ANSWER, tableId + ";" + (answer ? "1" : "0"));
    }
}
