using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide state shared by the scenes: the logged-in player, the connected room and its tables.
/// </summary>
public static class Constants
{
    public static string username = string.Empty;
    public static string loginData = string.Empty;
    public static LoginState loginState = LoginState.GUEST;
    public static Profile profile;
    public static InitialData initialData;

    public static bool isFirstRound = false;
    public static bool connectedWithPlayNow = false;
    public static bool RateUsAllowed = true;
    public static int playerCount = 0;
    public static int complaintCount = 0;

    public static Game lastConnectedRoom;
    public static SafeList<string, Profile> profiles = new SafeList<string, Profile>();
    public static SafeList<int, TableData> tablesInRoom = new SafeList<int, TableData>();
    public static TableData tableData;
    public static int playersPositionOnTable = 0;
    public static List<Chat> allChats = new List<Chat>();

    public static Profile GetProfileByUsername(string username)
    {
        Profile p;
        if (username != null && profiles.TryGet(username, out p))
            return p;
        return null;
    }

    /// <summary>
    /// The player's nick, or the username itself when the player is not known.
    /// </summary>
    public static string GetNickByUsername(string username)
    {
        Profile profile = GetProfileByUsername(username);
        return profile != null ? profile.GetNick() : username;
    }

    /// <summary>
    /// Hands the avatar sprite "Avatars/av" + code to the callback with the path it was loaded
    /// from; an unknown code falls back to "Avatars/av9".
    /// </summary>
    public static void GetImageTexture(string avatarCode, Action<Sprite, string> callback)
    {
        string path = "Avatars/av" + avatarCode;
        Sprite sprite = Resources.Load<Sprite>(path);
        if (sprite == null)
        {
            path = "Avatars/av9";
            sprite = Resources.Load<Sprite>(path);
        }
        callback(sprite, path);
    }


    /// <summary>
    /// Asks to sit at a public table of the room: an empty seat at a table that has not started
    /// comes first, otherwise a bot's seat. exceptTableId (a boxed table id, or null) is skipped.
    /// Returns false when there is no seat to take.
    /// </summary>
    public static bool FindSomewheretoSit(object exceptTableId)
    {
        TableData chosen = null;
        JoinType chosenSeat = JoinType.NONE;
        bool chosenIsFree = false;
        foreach (int tableId in tablesInRoom.GetKeys())
        {
            TableData td;
            if ((exceptTableId is int && (int)exceptTableId == tableId) || !tablesInRoom.TryGet(tableId, out td))
                continue;
            // Protected and private tables need an invitation; tables nobody sits at are closing.
            if (td.CheckProtected() || td.AreSeatsEmpty())
                continue;
            for (int i = (int)JoinType.SOUTH; i <= (int)JoinType.WEST; i++)
            {
                if (!td.CanUserSit((JoinType)i))
                    continue;
                bool isFree = td.GetPlayerByType((JoinType)i) == null && !td.IsStarted;
                if (chosen == null || (isFree && !chosenIsFree))
                {
                    chosen = td;
                    chosenSeat = (JoinType)i;
                    chosenIsFree = isFree;
                }
            }
        }
        if (chosen == null)
            return false;

        Profile occupant = chosen.GetPlayerByType(chosenSeat);
        bool takesBotSeat = occupant != null && occupant.isBot;
        GameManager.Instance.JoinTheGame(takesBotSeat, chosen.tableId + ";" + (int)chosenSeat + ";" + (takesBotSeat ? "9" : "false"));
        return true;
    }
}
