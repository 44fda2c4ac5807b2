/*
 * Tracks one game table on the client: four seats held as usernames in a fixed array, a list of
 * watching usernames, the owner and the numbered options. Callers run init first, which creates
 * the seat array; initExistingTables then fills seats, audience and options from ';'-separated
 * server strings. Seat indexes run 0 SOUTH, 1 EAST, 2 NORTH, 3 WEST, which is also turn order, and
 * ConvertJoinTypeToPosition and ConvertPositionToJoinType translate between sides and indexes.
 * Player details come from Constants by username, and the seat checks treat a seat holding a bot
 * or an unknown name as open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TableData
{
    public int tableId;
    public int tableObjId;
    /// <summary>
    /// Usernames of watchers rather than seated players; AddPlayer with JoinType.NONE appends here,
    /// and taking a seat removes the entry.
    /// </summary>
    public List<string> audience = new List<string>();
    /// <summary>
    /// Numbered from 1, so option "1" with value 2 gives PRIVATE; any type other than PUBLIC makes
    /// CheckProtected true.
    /// </summary>
    public enum TableType  { PUBLIC = 1, PRIVATE, PROTECTED }
    /// <summary>
    /// Lock object for profileNames; Monitor locks are reentrant, so a method holding it can call
    /// GetPlayerByPosition, which takes it again, without blocking.
    /// </summary>
    private object m_lock_names = new object();
    /// <summary>
    /// Seat usernames indexed by position; null until init, and a null or empty entry is an open
    /// seat.
    /// </summary>
    private string[] profileNames;
    private TableType tableType = TableType.PUBLIC;
    /// <summary>
    /// Raw value of option "4"; only the value 3 makes IsWithPartner true.
    /// </summary>
    private int withPartner;
    [System.NonSerialized]
    public int pointToSit;
    public TableData()
    {

    }

    public string[] GetProfilenames()
    {
        return profileNames;
    }

    public string Owner { get; set; }
    public bool AmIOwner()
    {
        // Compares the local profile's username with Owner, so it is false while no owner is set.
        return (Constants.profile.un.Equals(Owner));
    }
    public string HostsIstaka
    {
        get;
        set;
    }

    public bool isEmpty()
    {
        // Empty only when nobody watches and every seat name is blank.
        if ((audience == null || audience.Count == 0))
        {
            return AreSeatsEmpty();
        }

        return false;
    }

    public bool AreSeatsEmpty()
    {
        lock (m_lock_names)
        {
            if (profileNames == null)
                return true;

            // Counts non-blank names, so a bot's name occupies its seat here, unlike in
            // IsTableFull.
            return profileNames.Where(x => !string.IsNullOrEmpty(x)).Count() == 0;
        }
    }

    #region ROUTE_FUNCTIONS

    public bool isAudience(string userName)
    {
        return false;
    }


    /// <summary>
    /// Both checks must pass: the table needs at least one open seat and the requested side itself
    /// must be open.
    /// </summary>
    public bool CanUserSit(JoinType jType)
    {
        if (IsTableFull())
        {
            return false;
        }

        if (!IsSeatAvailable(jType))
        {
            return false;
        }

        return true;
    }

    public bool IsTableFull()
    {
        lock (m_lock_names)
        {
            // With no seat array the table reports full, so CanUserSit refuses.
            if (profileNames == null)
                return true;
            for (int i = 0; i < profileNames.Length; i++)
            {
                // A blank seat, a name with no known profile, or a bot all leave room, so three
                // humans and one bot do not make the table full.
                if (string.IsNullOrEmpty(profileNames[i]))
                    return false;
                Profile profile = Constants.GetProfileByUsername(profileNames[i]);
                if (profile == null || profile.isBot)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool IsPlayerInTable(string un)
    {
        if (profileNames == null || string.IsNullOrEmpty(un))
            return false;
        for (int i = 0; i < profileNames.Length; i++)
        {
            if (un.Equals(profileNames[i]))
                return true;
        }
        return false;
    }

    public bool IsSeatAvailable(JoinType jType)
    {
        lock (m_lock_names)
        {
            if (profileNames == null)
                return false;
            // The open-seat rule of IsTableFull applied to one side: blank, unknown or bot means
            // the user can take it.
            if (string.IsNullOrEmpty(profileNames[ConvertJoinTypeToPosition(jType)]))
                return true;
            Profile profile = Constants.GetProfileByUsername(profileNames[ConvertJoinTypeToPosition(jType)]);
            if(profile == null || profile.isBot)
            {
                return true;
            }
            return false;
        }
    }

    public bool CheckProtected()
    {
        return !(GetTableType() == TableType.PUBLIC);
    }

    public TableType GetTableType()
    {
        return tableType;
    }
    #endregion

    #region SETTERS_GETTERS
    public string gameType
    {
        get;
        set;
    }

    public int Multiplier
    {
        get;
        set;
    }
    public string WhotoWatch
    {
        get;
        set;
    }
    public bool IsWithPartner
    {
        get
        {
            return (withPartner == 3);
        }
    }

    public bool isSilent
    {
        get;
        private set;
    }


    public bool IsStarted
    {
        get;
        set;
    }

    public bool drawHostsIstaka
    {
        get;
        set;
    }

    public bool withGosterge
    {
        get;
        set;
    }

    public int MatchLenght
    {
        get;
        private set;
    }

    public Profile GetSouthPlayer()
    {
        return GetPlayerByPosition(ConvertJoinTypeToPosition(JoinType.SOUTH));
    }

    public Profile GetNorthPlayer()
    {
        return GetPlayerByPosition(ConvertJoinTypeToPosition(JoinType.NORTH));
    }

    public Profile GetWestPlayer()
    {
        return GetPlayerByPosition(ConvertJoinTypeToPosition(JoinType.WEST));
    }

    public Profile GetEastPlayer()
    {
        return GetPlayerByPosition(ConvertJoinTypeToPosition(JoinType.EAST));
    }

    /// <summary>
    /// Looks the seat's name up in Constants.profiles; position must index profileNames, which
    /// holds four entries after init.
    /// </summary>
    public Profile GetPlayerByPosition(int position)
    {
        Profile profile = null;
        lock (m_lock_names)
        {
            Constants.profiles.TryGet(profileNames[position], out profile);
            return profile;
        }
    }


    public string GetPlayerNameByPosition(int position)
    {
        lock (m_lock_names)
        {
            // Unlike GetPlayerByPosition this checks bounds, returning null for a missing array or
            // a position past the end.
            if (profileNames != null && profileNames.Length > position)
                return profileNames[position];
            else
                return null;
        }
    }
    public int GetPlayerNameArrayCount()
    {
        lock (m_lock_names)
        {
            if (profileNames == null)
                return 0;
            return profileNames.Length;
        }
    }

    public Profile GetPlayerByType(JoinType jType)
    {
        // NONE stands for a watcher, who has no seat, so there is no player to return.
        if (jType == JoinType.NONE)
        {
            return null;
        }
        else
        {

            return GetPlayerByPosition(ConvertJoinTypeToPosition(jType));
        }
    }
    #endregion
    public void init(string ownerName = "", int tableId =0 , JoinType jType = JoinType.NONE)
    {
        // The seat array is created only once; a later init keeps existing seat names and only
        // resets IsStarted, Owner and tableId.
        if (profileNames == null)
            profileNames = new string[4];
        IsStarted = false;
        Owner = ownerName;
        this.tableId = tableId;
        
    }
    public void init(string ownerName, int tableId, JoinType jType, bool isSold, string roomId)
    {
        init( ownerName, tableId, jType);
        initializeBoardOptions();
        // Writes the current drawHostsIstaka back through option "12", which stores it as a flag,
        // before any server options are applied.
        SetOption("12", drawHostsIstaka ? 1 : 0);
        // Only the owner gets options enabled; others are marked as audience or as a seated player
        // depending on jType.
        if (!ownerName.Equals(Constants.profile.un))
        {
            AreOptionsEnabled = false;
            if(jType == JoinType.NONE)
            {
                AreDisableOptionsForAudience = true;
            }
            else
            {
                EnableOptionsForPlayer = true;
            }
        }
        else
        {
            AreOptionsEnabled = true;
        }

        enableInvite = true;
    }

    /// <summary>
    /// Rebuilds a table already on the server. mgamers holds entries like "2=name" separated by
    /// ';', where the number is cast straight to JoinType rather than used as a seat index;
    /// mlisteners is a ';' list of names; moptions holds "key=value" pairs for SetOption.
    /// </summary>
    public void initExistingTables(int mtableId, string mgamers, string mlisteners, string mhost, string moptions, string minterrupted, int tMultiplayer, string hostsIstaka)
    {
        // Passes mhost as owner with JoinType.NONE; seats filled by earlier calls stay in place.
        init(mhost, mtableId, JoinType.NONE);
        HostsIstaka = hostsIstaka;
        tableId = mtableId;
        string[] mgamersArray = mgamers.Split(new[] { ';' });
        for (int i = 0; i < mgamersArray.Length; i++)
        {
            // Entries of two characters or fewer, including the empty string after a trailing ';',
            // are skipped.
            if (mgamersArray[i].Length > 2)
            {
                string[] userData = mgamersArray[i].Split(new[] { '=' });
                Profile prof = Constants.GetProfileByUsername(userData[1]);
                if (prof != null)
                {
                    // A gamer found in the audience is moved out of it before being seated at the
                    // side's position.
                    AddPlayer(prof, (JoinType)int.Parse(userData[0]));
                    prof.TableId = mtableId;
                }
                else
                {
                    Tools.LogError(userData[1] + "doesn't exist");
                }
            }
        }

        //parse listeners
        string[] mlistnersArray = mlisteners.Split(new[] { ';' });

        for (int i = 0; i < mlistnersArray.Length; i++)
        {
            if (mlistnersArray[i].Length > 2)
            {
                Profile prf = Constants.GetProfileByUsername(mlistnersArray[i]);
                // Like gamers, listeners without a known profile are left off the table.
                if (prf != null)
                {
                    AddPlayer(prf, JoinType.NONE);
                    prf.TableId = mtableId;
                }
            }
        }
        Multiplier = tMultiplayer;
        // Example: "1=3;4=3;6=1" makes the table PROTECTED, IsWithPartner true and isSilent true.
        string[] options = moptions.Split(new[] { ';' });

        for (int i = 0; i < options.Length; i++)
        {
            if (options[i].Length > 2)
            {
                string[] option = options[i].Split(new[] { "=" }, StringSplitOptions.None);
                // Key "5" is not passed to SetOption; other values go through int.Parse, so a
                // non-numeric value throws.
                if (option[0] != "5")
                {
                    SetOption(option[0], int.Parse(option[1]));
                }
                else
                {

                }
            }
        }
    }
    #region PROPERTIESS


    private void initializeBoardOptions()
    {
    }
    public bool AreOptionsEnabled { get; set; }
    public bool AreDisableOptionsForAudience { get; set; }
    public bool EnableOptionsForPlayer
    {
        get; set;
    }
    public bool enableInvite
    {
        get;set;
    }
    #endregion

    public int GetPlayerCountOnBoard()
    {
        if (profileNames == null)
            return 0;

        // Counts every non-blank seat, bots included; GetPlayerCountOnBoardExceptBot counts humans
        // only.
        return profileNames.Where(x => !string.IsNullOrEmpty(x)).Count();
    }
    public int GetPlayerCountOnBoardExceptBot()
    {
        if (profileNames == null)
            return 0;
        int count=0;
        // Walks the four seats by index and counts only names with a known, non-bot profile, so
        // unknown names are left out too.
        for(int i=0;i<4;++i)
        {
            Profile profile = GetPlayerByPosition(i);
            if(profile!=null && !profile.isBot)
            {
                ++count;
            }
        }
        return count;
    }

    public int GetBotCount()
    {
        if (profileNames == null)
            return 0;

        // Counts non-blank seats whose profile is marked as a bot.
        return profileNames.Where(x => !string.IsNullOrEmpty(x) && Constants.GetProfileByUsername(x).isBot).Count();
    }

    public bool HasAnyRobot()
    {
        return GetBotCount() > 0;
    }

    public bool HasThePlayer(string pName)
    {
        if (profileNames == null && audience.Count == 0)
            return false;
        // pName must be non-null. A seat array that was never initialised holds nobody.
        return (profileNames != null && profileNames.Where(x => pName.Equals(x)).Count() > 0) || audience.Where(x => pName.Equals(x)).Count() > 0;
    }

    /// <summary>
    /// Maps numbered option keys to table fields; for keys "6", "12" and "7" only the value 1 means
    /// true, and unknown keys change nothing.
    /// </summary>
    public void SetOption(string key, int data)
    {
        if (key == "1")
        {
            tableType = (TableType)data;
        }
        else if (key == "2")
        {
            // Kept as the decimal text of the value, so 2 becomes "2".
            gameType = data + "";
        }
        else if (key == "3")
        {
            MatchLenght = data;
        }
        else if (key == "4")
        {
            withPartner = data;
        }
        else if (key == "6")
        {
            isSilent = data == 1;
        }
        else if (key == "12")
        {
            drawHostsIstaka = data == 1;
        }
        else if (key == "7")
        {
            withGosterge = data == 1;
        }
    }

    /// <summary>
    /// Get next turn type
    /// </summary>
    /// <param name="jType"></param>
    public static JoinType GetNextTurnType(JoinType jType)
    {
        JoinType joinType = JoinType.NONE;

        // Turn goes SOUTH, EAST, NORTH, WEST and back to SOUTH, matching seat positions 0 to 3 in
        // order; NONE or any other value gives NONE.
        switch (jType)
        {
            case JoinType.SOUTH:
                joinType = JoinType.EAST;
                break;
            case JoinType.EAST:
                joinType = JoinType.NORTH;
                break;
            case JoinType.NORTH:
                joinType = JoinType.WEST;
                break;
            case JoinType.WEST:
                joinType = JoinType.SOUTH;
                break;
        }

        return joinType;
    }
    /// <summary>
    /// Get Previous turn type
    /// </summary>
    /// <param name="jType"></param>
    public static JoinType GetPrevTurnType(JoinType jType)
    {
        JoinType joinType = JoinType.NONE;

        // Reverse of GetNextTurnType, so SOUTH steps back to WEST; NONE gives NONE.
        switch (jType)
        {
            case JoinType.SOUTH:
                joinType = JoinType.WEST;
                break;
            case JoinType.EAST:
                joinType = JoinType.SOUTH;
                break;
            case JoinType.NORTH:
                joinType = JoinType.EAST;
                break;
            case JoinType.WEST:
                joinType = JoinType.NORTH;
                break;
            default:
                break;
        }

        return joinType;
    }

    public string GetNextTurnPlayerName(JoinType jType)
    {
        Profile profile = GetPlayerByType(GetNextTurnType(jType));

        // Gives an empty string rather than null when the next side is empty or its name is
        // unknown.
        return (profile != null) ? (profile.un) : string.Empty;
    }

    public static int ConvertJoinTypeToPosition(JoinType joinType)
    {
        // Positions follow turn order: SOUTH 0, EAST 1, NORTH 2, WEST 3. Any other value, NONE
        // included, maps to 7, which is not a seat index.
        switch (joinType)
        {
            case JoinType.SOUTH:
                return 0;
            case JoinType.NORTH:
                return 2;
            case JoinType.EAST:
                return 1;
            case JoinType.WEST:
                return 3;
            default:
                return 7;
        }
    }

    public static JoinType ConvertPositionToJoinType(int position)
    {
        // Inverse of ConvertJoinTypeToPosition; positions outside 0 to 3 give NONE.
        switch (position)
        {
            case 0:
                return JoinType.SOUTH;
            case 2:
                return JoinType.NORTH;
            case 1:
                return JoinType.EAST;
            case 3:
                return JoinType.WEST;
            default:
                return JoinType.NONE;
        }
    }

    public JoinType GetSideByPlayerName(string username)
    {
        // Sides are checked North, South, East, West, each with a fresh lookup; a name not seated,
        // such as a watcher's, gives NONE.
        if (GetNorthPlayer() != null && GetNorthPlayer().un == username)
        {
            return JoinType.NORTH;
        }
        else if (GetSouthPlayer() != null && GetSouthPlayer().un == username)
        {
            return JoinType.SOUTH;
        }
        else if (GetEastPlayer() != null && GetEastPlayer().un == username)
        {
            return JoinType.EAST;
        }
        else if (GetWestPlayer() != null && GetWestPlayer().un == username)
        {
            return JoinType.WEST;
        }
        else
        {
            return JoinType.NONE;
        }
    }
    [System.Obsolete("This is an obsolete method.Get player with GetPlayer in Constants script")]
    public Profile GetPlayer(string userName)
    {
        return Constants.GetProfileByUsername(userName);
    }

    public void RemovePlayer(string userName, JoinType jType)
    {
        try
        {
            // Nothing is removed unless the name belongs to a known profile. For NONE only the
            // first matching watcher entry goes; otherwise the seat for jType is cleared whatever
            // name it holds.
            Profile player = GetPlayer(userName);
            if (player != null)
            {
                if (jType == JoinType.NONE)
                {
                    for (int i = 0; i < audience.Count; ++i)
                    {
                        if (audience[i].Equals(userName))
                        {
                            audience.RemoveAt(i);
                            break;
                        }
                    }
                }
                else
                {
                    lock (m_lock_names)
                    {
                        int pos = ConvertJoinTypeToPosition(jType);
                        if (profileNames != null && profileNames.Length > pos)
                        {
                            profileNames[pos] = null;
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // Errors are logged with the username and not rethrown.
            Tools.LogError("RemovePlayer userName " + userName);
        }
    }
    public void AddPlayer(Profile player, JoinType jType)
    {
        // NONE adds the user as a watcher and flags the profile as audience, leaving the seats
        // untouched.
        if (jType == JoinType.NONE)
        {
            audience.Add(player.un);
            player.Audience = true;

            return;
        }
        // A watcher taking a seat leaves the audience first; the seat is then overwritten, and
        // init must have created the array.
        if (audience.Contains(player.un))
        {
            RemovePlayer(player.un, JoinType.NONE);
        }
        lock (m_lock_names)
        {
            int pos = ConvertJoinTypeToPosition(jType);
            profileNames[pos] = player.un;
        }
    }

    /// <summary>
    /// Finds the owner's seat, then walks forward in turn order for the first seated human other
    /// than the owner; with the owner at WEST (3) it tries 0, 1, then 2. Returns null if the owner
    /// is not seated or no such player exists.
    /// </summary>
    public Profile GetPlayerAfterHost()
    {
        lock (m_lock_names)
        {
            for (int i = 0; i < profileNames.Length; ++i)
            {
                if (!string.IsNullOrEmpty(profileNames[i]) && profileNames[i].Equals(Owner))
                {
                    for (int j = 1; j < profileNames.Length; ++j)
                    {
                        
                        Profile next = GetPlayerByPosition((i + j) % profileNames.Length);
                        if (next != null && !next.un.Equals(Owner) && !next.isBot)
                        {
                            return next;
                        }
                    }
                    break;
                }
            }
        }
        return null;
    }

    public int findPlaceToPlay(string nick)
    {
        // Only a user not already seated gets a side, tried in order North, South, West, East; the
        // result is the JoinType's numeric value, not a seat index, and NONE's value means the
        // user is seated or no seat is empty.
        if (GetSideByPlayerName(nick) == JoinType.NONE)
        {
            if (GetNorthPlayer() == null)
            {
                return Convert.ToInt32(JoinType.NORTH);
            }
            else if (GetSouthPlayer() == null)
            {
                return Convert.ToInt32(JoinType.SOUTH);
            }
            else if (GetWestPlayer() == null)
            {
                return Convert.ToInt32(JoinType.WEST);
            }
            else if (GetEastPlayer() == null)
            {
                return Convert.ToInt32(JoinType.EAST);
            }
        }
        return Convert.ToInt32(JoinType.NONE);
    }
}
