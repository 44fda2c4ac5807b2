using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Holds data for parsing initial data API output format
/// </summary>


public class InitialData
{
    /// <summary>
    /// Default Constructor
    /// </summary>
    public InitialData()
    {

    }

    /// <summary>
    /// gateway and privateRoomList are not filled here and stay null.
    /// </summary>
    public InitialData(JSONNode obj)
    {
        version = (string)obj["version"];
        daily_bonus = new DailyBonus(obj["daily_bonus"]);
        rateUs = new RateUs(obj["rateUs"]);
        profile = new Profile(obj["profile"]);
        rooms = new List<Room>();
        // rooms is always a list, and stays empty when the reply has no room array.
        if (obj["rooms"] != null)
        {
            JSONArray array =  obj["rooms"].AsArray;
            if (array != null && array.Count > 0)
            {
                for (int i=0; i<array.Count; ++i)
                {
                    rooms.Add(new Room(array[i]));
                }
            }
        }
    }


    public string version
    {
        get;
        private set;
    }

    public Gateway gateway
    {
        get;
        private set;
    }

    public Profile profile
    {
        get;
        set;
    }

    public DailyBonus daily_bonus
    {
        get;
        private set;
    }

    public List<Room> rooms
    {
        get;
        set;
    }


    public List<Room> privateRoomList
    {
        get;
        set;
    }

    public RateUs rateUs
    {
        get;
        private set;
    }
}


/// <summary>
/// Holds data for parsing initial data API output format
/// </summary>
public class RootObject
{
    /// <summary>
    /// The startup reply nests everything under the "zenvono" key.
    /// </summary>
    public RootObject(JSONNode obj)
    {
        zenvono = new InitialData(obj["zenvono"]);
    }


    public InitialData zenvono
    {
        get;
        private set;
    }
}

/// <summary>
/// Holds data for parsing daily bonus data API output format
/// </summary>
public class DailyBonus
{
    /// <summary>
    /// bonus and days stay strings. Callers parse them if needed.
    /// </summary>
    public DailyBonus(JSONNode obj)
    {
        bonus = (string)obj["bonus"];
        days = (string)obj["days"];
    }


    public string bonus
    {
        get;
        set;
    }

    public string days
    {
        get;
        set;
    }
}
/// <summary>
/// Holds data for parsing rate us API output format
/// </summary>
public class RateUs
{
    public RateUs(JSONNode obj)
    {
        url = (string)obj["url"];
    }


    public string url
    {
        get;
        set;
    }
}



//response structures
/// <summary>
/// Holds data for parsing profile API output format
/// </summary>
public class ProfileQuery
{
    public bool useSuperNick = false;
    /// <summary>
    /// use_supernick must be present, and only "1" enables it. score must be an integer string, or
    /// int.Parse throws.
    /// </summary>
    public ProfileQuery(JSONNode obj)
    {
        un = (string)obj["nick"];
        superNick = (string)obj["supernick"];
        string useSuperNickText = (string)obj["use_supernick"];
        useSuperNick = useSuperNickText.Equals("1");
        score = int.Parse((string)obj["score"]);
        ip = (string)obj["ip"];
        port = (string)obj["port"];
        roomName = (string)obj["roomname"];
        roomId = (string)obj["roomid"];
    }


    /// <summary>
    /// Field initializers run before the constructor body, so these defaults are replaced by the
    /// parsed values.
    /// </summary>
    public int score = 0;
    public string un = string.Empty;
    public string superNick = string.Empty;
    public string ip = string.Empty;
    public string port = string.Empty;
    public string roomName = string.Empty;
    public string roomId = string.Empty;
}
