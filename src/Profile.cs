/*
 * Holds one player's account and match data, built either from a SimpleJSON node or from a name,
 * supernick and avatar. The three expiry setters parse a fixed date format and set isSocial,
 * isSuper and isCharismatic by comparing with the current local time; the first two also switch
 * isPaid on, and setSortPoint later turns these flags into a cached sort value. Nick display and
 * avatar loading go through helpers that rewrite guest prefixes, load local sprites for bots or
 * fetch images through Constants. The ignore list is static and shared by every Profile, while the
 * invite-ignore list belongs to each instance.
 */
using Newtonsoft.Json.Linq;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Profile
{
    /// <summary>
    /// Static, so one list serves every Profile instance: ignoring a nick through any profile makes
    /// isIgnoredPlayer true on all of them.
    /// </summary>
    private static List<string> ignoreList = new List<string>();
    /// <summary>
    /// FindAvatar uses this both as a list of codes returned unchanged and, through code % 8, as
    /// its fallback table, so only the first eight entries can ever be fallbacks.
    /// </summary>
    private static int[] existings = new int[] { 0, 1, 2, 20, 21, 16, 4, 9, 11, 17, 125, 22, 23, 24, 25, 1000, 1001 };
    private string PaidExpire;
    private string SuperExpire;
    private string CharismaticExpire;
    private string mSupernick = string.Empty;
    private List<string> ignoreInviteList = new List<string>();
    /// <summary>
    /// Starts at 1 and changes only through setSwearFilterType.
    /// </summary>
    private int swearFilterType = 1;

    public Profile()
    {
    }

    /// <summary>
    /// score is read first and then passed to setRating, which copies it into point and realRating
    /// unless it is -1. OnSupernickStatusIsChanged is still null at this point, so assigning
    /// supernick here raises no callback.
    /// </summary>
    public Profile(JSONNode obj)
    {
        un = (string)obj["un"];
        supernick = (string)obj["supernick"];
        // True only when the key exists and its value is exactly the string "1"; any other value,
        // such as "true", gives false.
        useSuperNick = obj["use_supernick"] != null && obj["use_supernick"].Value == "1" ? true : false;

        paid_exp = (string)obj["paid_exp"];
        avatar = (string)obj["avatar"];

        super_exp = (string)obj["super_exp"];
        charismatic_expire = (string)obj["charismatic_expire"];

        score = obj["score"].AsInt;
        setRating(score);
        won = (string)obj["won"];
        lost = (string)obj["lost"];
        drawn = (string)obj["drawn"];
        exp = (string)obj["exp"];
        abandoned = (string)obj["abandoned"];
    }

    public Profile(string un, string supernick, string avatar, bool isBot = false)
    {
        this.un = un;
        this.supernick = supernick;
        this.avatar = avatar;
        this.isBot = isBot;
    }

    /// <summary>
    /// The setter stores the raw string, parses it as day.month.year hours:minutes:seconds in
    /// invariant culture and sets isSocial by comparing it with the local DateTime.Now at that
    /// moment, so the flag is not re-evaluated as time passes. A string in any other format throws
    /// inside the try, which leaves the stored value empty and isSocial false.
    /// </summary>
    public string paid_exp
    {
        get
        {
            return PaidExpire;
        }
        set
        {
            try
            {
                PaidExpire = value;

                if (!String.IsNullOrEmpty(value))
                {
                    DateTime paidDate = DateTime.ParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    if (paidDate > DateTime.Now)
                    {
                        isSocial = true;
                    }
                    else
                    {
                        isSocial = false;
                    }

                    // isPaid is only ever switched on here, never off, so a later expired or
                    // cleared date leaves an earlier true in place.
                    if (isSocial && !isPaid)
                        isPaid = true;
                }
                else
                {
                    isSocial = false;
                }
            }
            catch (Exception e)
            {
                PaidExpire = string.Empty;
                isSocial = false;
            }
        }
    }

    public bool isSocial;

    /// <summary>
    /// Same parsing and fallback as paid_exp, driving isSuper instead; like paid_exp it can switch
    /// isPaid on but not off.
    /// </summary>
    public string super_exp
    {
        get
        {
            return SuperExpire;
        }
        set
        {
            try
            {
                SuperExpire = value;

                if (!String.IsNullOrEmpty(value))
                {
                    DateTime paidDate = DateTime.ParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    
                    if (paidDate > DateTime.Now)
                    {
                        isSuper = true;
                    }
                    else
                    {
                        isSuper = false;
                    }

                    if (isSuper && !isPaid)
                        isPaid = true;
                }
                else
                {
                    isSuper = false;
                }
            }
            catch (Exception e)
            {
                SuperExpire = string.Empty;
                isSuper = false;
            }
        }
    }

    public bool isSuper;

    /// <summary>
    /// Same parsing as the other expiry setters, but it drives isCharismatic alone and leaves
    /// isPaid untouched.
    /// </summary>
    public string charismatic_expire
    {
        get
        {
            return CharismaticExpire;
        }
        set
        {
            try
            {
                CharismaticExpire = value;

                if (!String.IsNullOrEmpty(value))
                {
                    DateTime paidDate = DateTime.ParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                    if (paidDate > DateTime.Now)
                    {
                        isCharismatic = true;
                    }
                    else
                    {
                        isCharismatic = false;
                    }
                }
                else
                {
                    isCharismatic = false;
                }
            }
            catch (Exception e)
            {
                CharismaticExpire = string.Empty;
                isCharismatic = false;
            }
        }
    }

    public bool isCharismatic;

    public System.Action OnSupernickStatusIsChanged;

    public string un
    {
        get; set;
    }

    /// <summary>
    /// Every assignment invokes OnSupernickStatusIsChanged, even when the new value equals the old
    /// one.
    /// </summary>
    public string supernick
    {
        get
        {
            return mSupernick;
        }
        set
        {
            mSupernick = value;
            if (OnSupernickStatusIsChanged != null)
                OnSupernickStatusIsChanged();
        }
    }

    public string avatar
    {
        get; set;
    }

    public int score
    {
        get; set;
    }

    public string won
    {
        get; set;
    }

    public string lost
    {
        get; set;
    }

    public string drawn
    {
        get; set;
    }

    public string exp
    {
        get; set;
    }

    public string abandoned
    {
        get; set;
    }

    public bool wonLastMatch
    {
        get; set;
    }

    public int diffLastMatch
    {
        get; set;
    }

    public bool isOnline
        = true;

    public bool Audience { get; set; }

    /// <summary>
    /// Written only through setRating.
    /// </summary>
    public int point
    {
        get; private set;
    }

    /// <summary>
    /// point and score always take the given value, but -1 skips setRealRating, so getRealRating
    /// keeps its previous value; for example setRating(1500) then setRating(-1) leaves point at -1
    /// and getRealRating at 1500.
    /// </summary>
    public void setRating(int rating)
    {
        point = rating;
        score = rating;
        if (rating != -1)
        {
            setRealRating(rating);
        }
    }

    public void setRealRating(int rating)
    {
        realRating = rating;
    }

    public int getRealRating()
    {
        return realRating;
    }

    private int realRating;

    public bool isPaid
    {
        get; set;
    }

    [NonSerialized]
    public bool isBot;

    public int mobile
    {
        get; set;
    }

    public int honourLevel
    {
        get; set;
    }

    public string rights
    {
        get; set;
    }

    public bool useSuperNick
    {
        get; set;
    }

    public bool diffPaid
    {
        get; set;
    }

    public bool diffLobbyFlag
    {
        get; set;
    }

    public bool isMute { get; set; }

    public bool isOzelIstaka { get; set; }

    public string selectedIstaka { get; set; }

    public bool hasTableHostPackage;

    /// <summary>
    /// Cached: getSortPoint returns the value from the last setSortPoint call, so it stays 0 on a
    /// new profile and goes stale after the flags change until setSortPoint runs again; its range
    /// is 0 to 6.
    /// </summary>
    private int sortPoint;
    /// <summary>
    /// Computed afresh on each call: paid and super give 2 + 3 = 5, plus 1 for diffPaid.
    /// </summary>
    public void setSortPoint()
    {
        sortPoint = 0;
        if (isPaid)
        {
            sortPoint = sortPoint + 2;
        }
        if (diffPaid)
        {
            sortPoint++;
        }
        if (isSuper)
        {
            sortPoint = sortPoint + 3;
        }
    }

    public int getSortPoint()
    {
        return sortPoint;
    }

    public int TableId
    {
        get; set;
    }

    /// <summary>
    /// un must be non-null, since it is lowercased before any check. The plain-name comparison
    /// ignores case but the prefix checks do not, and each prefix needs at least one character
    /// after it, so "mymobile_" on its own is not a guest.
    /// </summary>
    public bool isGuest()
    {
        return "Misafir".ToLowerInvariant() == un.ToLowerInvariant() || (un.Length > 9 && un.Substring(0, 9) == "mymobile_") || (un.Length > 11 && un.Substring(0, 11) == "mywebguest_");
    }

    /// <summary>
    /// No duplicate check, and List.Remove drops only the first match, so a nick added twice needs
    /// two removeFromIgnoreList calls before isIgnoredPlayer turns false.
    /// </summary>
    public void addToIgnoreList(string userNick)
    {
        ignoreList.Add(userNick);
    }

    public void removeFromIgnoreList(string userNick)
    {
        if (ignoreList.Contains(userNick))
        {
            ignoreList.Remove(userNick);
        }
    }

    public bool isIgnoredPlayer(string userNick)
    {
        return ignoreList.Contains(userNick);
    }

    /// <summary>
    /// Per-instance list with no removal method; duplicates are kept just as in the shared ignore
    /// list.
    /// </summary>
    public void addToIgnoreInviteList(string userNick)
    {
        ignoreInviteList.Add(userNick);
    }

    public bool isIgnoredInvite(string userNick)
    {
        return ignoreInviteList.Contains(userNick);
    }

    /// <summary>
    /// The supernick wins only when it is non-empty, not the literal text "null", and useSuperNick
    /// is set; otherwise un goes through getFriendlyNameIfGuest.
    /// </summary>
    public string GetNick()
    {
        return (!string.IsNullOrEmpty(supernick) && supernick != "null" && useSuperNick) ? supernick : getFriendlyNameIfGuest(un);
    }

    public void SetAvatar(Image img)
    {
        try
        {
            // Bots never reach the image lookup: their sprite comes from Resources, and the Game
            // scene uses a different image name.
            if (isBot)
            {
                var avatar = "avrobotSeffaf";
                if (SceneLoader.GetLoadedSceneName() == "Game")
                {
                    avatar = "roboticon";
                }
                img.sprite = Resources.Load<Sprite>("Avatars/" + avatar);
                return;
            }

            // The lambda reads the avatar property when it runs, not when it is created, so a
            // sprite is applied only if its url still contains the current avatar value; a reply
            // for an avatar replaced in the meantime is dropped.
            Constants.GetImageTexture(avatar, (Sprite sp, string url) =>
            {
                if (url.Contains(avatar))
                {
                    img.sprite = sp;
                }
            });
        }
        catch (Exception e)
        {
            // Any exception thrown while the try block runs falls back to the sprite at
            // Avatars/silh.
            Debug.Log("set avatar img " + avatar + " not found. !!!!!!!!!!!");
            img.sprite = Resources.Load<Sprite>("Avatars/" + "silh");
        }
    }

    /// <summary>
    /// Same flow as the Image overload but without a try/catch, so an exception from the lookup
    /// reaches the caller.
    /// </summary>
    public void SetAvatar(UICircle circle)
    {
        if (isBot)
        {
            var avatar = "avrobotSeffaf";
            if (SceneLoader.GetLoadedSceneName() == "Game")
            {
                avatar = "roboticon";
            }
            circle.sprite = Resources.Load<Sprite>("Avatars/" + avatar);
            return;
        }

        Constants.GetImageTexture(avatar, (Sprite sp, string url) =>
        {
            if (url.Contains(avatar))
            {
                circle.sprite = sp;
            }
        });
    } 

    /// <summary>
    /// Codes from 247 up to 999 are returned unchanged. Otherwise a code in kadinlar returns "8",
    /// then a code in existings returns itself, and anything else maps to existings[code % 8]. For
    /// example, 11 is in both lists but returns "8" because kadinlar is checked first, and 30 gives
    /// 30 % 8 = 6, so existings[6], "4". A negative code gives a negative remainder and an index
    /// outside the array.
    /// </summary>
    public static string FindAvatar(int avatarCode)
    {
        string avatar = avatarCode + string.Empty;

        if (avatarCode >= 247 && avatarCode < 1000)
        {
            return avatar;
        }

        int checker = avatarCode % 8;

        avatar = string.Empty + existings[checker];

        int[] kadinlar = new int[] { 8, 11, 14, 15, 17 };

        for (int i = 0; i < kadinlar.Length; i++)
        {
            if (kadinlar[i] == avatarCode)
            {
                return "8";
            }
        }

        for (int i = 0; i < existings.Length; i++)
        {
            if (existings[i] == avatarCode)
            {
                return string.Empty + avatarCode;
            }
        }

        return avatar;
    }

    /// <summary>
    /// Null or empty input comes back as is. Prefix checks are case sensitive and each needs at
    /// least one character after the prefix: "mymobile_abc" becomes "misafir abc", while "mybat_"
    /// alone comes back unchanged.
    /// </summary>
    public static string getFriendlyNameIfGuest(string username)
    {
        string misafir = "misafir ";

        if (string.IsNullOrEmpty(username))
        {
            return username;
        }
        if (username.Length > 9 && username.Substring(0, 9) == "mymobile_")
        {
            return misafir + username.Substring(9);
        }
        if (username.Length > 11 && username.Substring(0, 11) == "mywebguest_")
        {
            return misafir + username.Substring(11);
        }
        if (username.Length > 6 && username.Substring(0, 6) == "mybat_")
        {
            return misafir + username.Substring(6);
        }

        return username;
    }

    public void setSwearFilterType(int type)
    {
        swearFilterType = type;
    }

    public int getSwearFilterType()
    {
        return swearFilterType;
    }
}
